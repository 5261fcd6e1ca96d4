using System;
using System.Net.Http;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Cadastros.Lists;
using FenteDex.Library.Extensions;
using Xunit;

namespace FenteDex.Tests
{
    /// <summary>
    /// A grade envia $filter/$orderby/$top/$skip; o repositório (ToODataSource) roda a consulta da lista
    /// com eles em T-SQL.
    /// </summary>
    public class ODataTests
    {
        static ODataQueryOptions<CargoList> Opcoes(string query) =>
            new ODataQueryOptions<CargoList>(new HttpRequestMessage(HttpMethod.Get, "http://localhost/api/cargos/odatalist?" + query));

        [Fact]
        public void OpcoesDaGradeViramWhereEOrderBySobreAConsulta()
        {
            var opcoes = Opcoes("$filter=substringof('ger',Nome) and Gerente eq true&$orderby=Nome desc,Id&$top=10&$skip=20");

            var sql = "SELECT Id, Caixeiro, Cobrador, Entregador,Gerente, Nome, Vendedor FROM View_List_Cargos ".ODataParseToSql(opcoes);

            Assert.Equal("SELECT * FROM (SELECT Id, Caixeiro, Cobrador, Entregador,Gerente, Nome, Vendedor FROM View_List_Cargos) AS odata " +
                         "WHERE [Nome] LIKE '%ger%' AND [Gerente] = 1 ORDER BY [Nome] DESC, [Id]", sql);
            Assert.Equal("10", opcoes.RawValues.Top);
            Assert.Equal("20", opcoes.RawValues.Skip);
        }

        [Fact]
        public void OrdemDaConsultaFicaDentroESemOpcoesAConsultaNaoMuda()
        {
            const string consulta = "SELECT Id, Nome FROM View_List_Auditoria ORDER BY Id DESC ";

            Assert.Equal(consulta, consulta.ODataParseToSql(Opcoes("$top=5")));
            Assert.Equal("SELECT * FROM (SELECT Id, Nome FROM View_List_Auditoria ORDER BY Id DESC OFFSET 0 ROWS) AS odata WHERE [Id] > 3",
                consulta.ODataParseToSql(Opcoes("$filter=Id gt 3")));
        }

        [Fact]
        public void ValoresViramLiteraisEscapados()
        {
            var sql = "SELECT Nome, Codigo, Data FROM t".ODataParseToSql(Opcoes(
                "$filter=startswith(Nome,'50%_O''Brien') or (Codigo eq null and not (Data lt datetime'2024-01-02T03:04:05'))"));

            Assert.Equal("SELECT * FROM (SELECT Nome, Codigo, Data FROM t) AS odata " +
                         "WHERE ([Nome] LIKE '50[%][_]O''Brien%' OR ([Codigo] IS NULL AND NOT (([Data] < '2024-01-02T03:04:05.000'))))", sql);
        }

        [Theory]
        [InlineData("$filter=Nome eq 'a'; DROP TABLE x")]
        [InlineData("$filter=Nome eq 'a' or 1 eq 1) --")]
        [InlineData("$filter=xp_cmdshell('dir') eq 1")]
        [InlineData("$orderby=Nome; DROP TABLE x")]
        public void TextoForaDaGramaticaEhRecusado(string query)
        {
            Assert.Throws<ArgumentException>(() => "SELECT Nome FROM t".ODataParseToSql(Opcoes(query)));
        }

        [Fact]
        public void EnvioDoChangeTrackingFechaAConexaoAoTerminar()
        {
            var servidor = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            servidor.Start();
            try
            {
                var url = $"http://127.0.0.1:{((System.Net.IPEndPoint)servidor.LocalEndpoint).Port}/";
                var envio = System.Threading.Tasks.Task.Run(() => new FenteDex.Repository.Auditoria.ChangeTrackingRepository().SendAsync<long>(HttpMethod.Post, url, new { Id = 1 }));

                using (var conexao = servidor.AcceptTcpClient())
                {
                    var stream = conexao.GetStream();
                    stream.ReadTimeout = 5000;
                    var pedido = "";
                    var buffer = new byte[4096];
                    for (int lidos; !pedido.EndsWith("}") && (lidos = stream.Read(buffer, 0, buffer.Length)) > 0;)
                        pedido += System.Text.Encoding.UTF8.GetString(buffer, 0, lidos);
                    var resposta = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: 3\r\n\r\n[7]");
                    stream.Write(resposta, 0, resposta.Length);

                    Assert.Equal(7, envio.Result);
                    // A conexão é fechada pelo cliente ao fim do envio, e não fica aberta à espera do coletor.
                    Assert.Equal(0, stream.Read(buffer, 0, buffer.Length));
                }
            }
            finally
            {
                servidor.Stop();
            }
        }
    }
}
