using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.OData.ModelBuilder;
using Microsoft.OData.UriParser;
using FenteDex.Library.DataObjects.MQProxys.Monitor;
using FenteDex.Library.Extensions;
using Xunit;

namespace Evnobex.Tests
{
    public class ODataParseToSqlTests : IClassFixture<FuelMonitorHost>
    {
        private readonly FuelMonitorHost _host;

        public ODataParseToSqlTests(FuelMonitorHost host) => _host = host;

        /// <summary>
        /// An EDM model holding only AbastecimentoList, plus an empty path, is enough to parse
        /// $filter and $orderby without a running host.
        /// </summary>
        private static ODataQueryOptions<AbastecimentoList> Opcoes(string query)
        {
            var builder = new ODataConventionModelBuilder();
            builder.EntityType<AbastecimentoList>();
            var http = new DefaultHttpContext();
            http.Request.QueryString = new QueryString(query);
            return new ODataQueryOptions<AbastecimentoList>(new ODataQueryContext(builder.GetEdmModel(), typeof(AbastecimentoList), new ODataPath()), http.Request);
        }

        [Fact]
        public void Filter_e_orderby_viram_where_e_order_by_sobre_a_consulta()
        {
            // Names in $filter refer to the column aliases, hence the wrap as the derived table
            // odata. contains becomes LIKE with '_' escaped as [_], and $top and $skip add nothing
            // to the SQL.
            var sql = "SELECT fa.fmr03_bicocodigo AS BicoCodigo FROM fmr.fmr03_abastecimentos fa WHERE fa.fmr02_id = @monitorid"
                .ODataParseToSql(Opcoes("?$filter=BicoCodigo eq '04' and (Quantidade gt 10.5 or contains(Frentista,'Jo_o'))&$orderby=DataMovimento desc&$top=5&$skip=10"));

            Assert.Equal("SELECT * FROM (SELECT fa.fmr03_bicocodigo AS BicoCodigo FROM fmr.fmr03_abastecimentos fa WHERE fa.fmr02_id = @monitorid) AS odata " +
                         "WHERE [BicoCodigo] = N'04' AND (([Quantidade] > 10.5 OR [Frentista] LIKE '%Jo[_]o%')) ORDER BY [DataMovimento] DESC", sql);
        }

        [Fact]
        public void Consulta_com_order_by_proprio_ganha_offset_e_sem_filtro_volta_igual()
        {
            const string consulta = "SELECT a.Id FROM fmr.x a ORDER BY a.Id";

            // SQL Server rejects ORDER BY inside a derived table without TOP or OFFSET, hence the
            // added OFFSET 0 ROWS. eq null becomes IS NULL.
            Assert.Equal("SELECT * FROM (SELECT a.Id FROM fmr.x a ORDER BY a.Id OFFSET 0 ROWS) AS odata WHERE [TipoUso] IS NULL",
                consulta.ODataParseToSql(Opcoes("?$filter=TipoUso eq null")));
            Assert.Equal(consulta, consulta.ODataParseToSql(Opcoes("?$top=5")));
        }

        [Fact]
        public async Task Filtro_invalido_na_rota_de_pendentes_e_recusado_antes_do_banco()
        {
            var resposta = await _host.Get("api/fuelmonitor/abastecimentos/getpendentes?$filter=BicoCodigo eq", null);

            Assert.Equal(HttpStatusCode.InternalServerError, resposta.StatusCode);
            Assert.Contains("$filter inválido", await resposta.Content.ReadAsStringAsync());
        }
    }
}
