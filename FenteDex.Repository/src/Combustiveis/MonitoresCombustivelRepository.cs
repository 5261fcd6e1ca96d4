/*
 * Manages fuel monitors (cmb09_monitores) and the fuel dispensings (abastecimentos) reported
 * through them. Reads mostly use raw SQL through the base class helpers, while Search and the
 * dispensing insert go through the Entity Framework context. Delete first detaches pumps and
 * volumes from the monitor and only then deletes it. VinculaAbastecimentoVenda turns a dispensing
 * tied to a sale into a stored Abastecimento row. The two VerificaAbastecimento overloads look
 * dispensings up by their raw string (strfull), keeping only those that have no sale or whose sale
 * situation is null or -1.
 */
namespace FenteDex.Repository.Combustiveis
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Linq.Dynamic.Core;
    using System.Web.Http.OData.Query;
    using Dapper;
    using FenteDex.BaseModels.Combustiveis;
    using FenteDex.BaseModels.Combustiveis.Enums;
    using FenteDex.BaseModels.Combustiveis.Lists;
    using FenteDex.BaseModels.Combustiveis.Proxy;
    using FenteDex.BaseModels.DocumentosVendas;
    using FenteDex.Library.BaseObjects;
    using FenteDex.Library.DataObjects.MQProxys.Monitor;
    using FenteDex.Library.Extensions;

    public class MonitoresCombustivelRepository : RepositoryBase<MonitorCombustivel>
    {
        public MonitoresCombustivelRepository() : base(null)
        {
        }

        /// <summary>
        /// Clears the monitor reference on pumps and volumes before the base delete runs.
        /// Afterwards, no bomba or volume row points at the removed monitor.
        /// </summary>
        public override bool Delete(string id)
        {
            ExecuteSqlCommand("UPDATE cmb01_bombas SET cmb09_id = NULL WHERE cmb09_id = @id", CommandType.Text, new DynamicParameters(new { id }));
            ExecuteSqlCommand("UPDATE est09_volumes SET cmb09_id = NULL WHERE cmb09_id = @id", CommandType.Text, new DynamicParameters(new { id }));

            return base.Delete(id);
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // When the key does not parse, monitorId keeps Guid.Empty and the query runs with that
            // value. The projection adds SystemInfo.AtivacaoId, taken from SystemInfo rather than
            // from the monitor row.
            Guid.TryParse(keyValues[0].ToString(), out var monitorId);

            return ModelContext.MonitoresCombustiveis
                .Where(e => e.Id == monitorId)
                .Select(e => new
                {
                    e.Id,
                    SystemInfo.AtivacaoId,
                    e.Desativado,
                    e.EmpresaId,
                    e.Descricao,
                    e.EnderecoServico,
                    e.Tipo
                })
                .FirstOrDefault();
        }

        /// <summary>
        /// Each guard returns without writing anything. This happens when the use type is not
        /// "VND", when the link info has no parsable number, when no sale has that id, or when no
        /// matching item and nozzle row is found.
        /// </summary>
        public void VinculaAbastecimentoVenda(AbastecimentoList abastecimento)
        {
            if (abastecimento.TipoUso != "VND")
                return;

            if (!long.TryParse(abastecimento.VinculoInfo.ToOnlyNumbers(), out var vendaId))
                return;

            var venda = ModelContext.DVInformacoes.FirstOrDefault(x => x.Id == vendaId);
            if (venda == null)
                return;

            // Busca item + bomba/tanque associados à venda e ao bico
            var sqlInfo = "SELECT dp.dvs02_id, dp.prd01_id, ev.est09_tanquenumero, cbb.cmb01_numero, cb.cmb02_id " +
                          "FROM dvs02_produtos dp " +
                          "INNER JOIN est01_estoques ee ON ee.prd01_id = dp.prd01_id " +
                          "INNER JOIN est09_volumes ev ON ev.est01_id = ee.est01_id " +
                          "INNER JOIN cmb02_bicos cb ON cb.est09_id = ev.est09_id " +
                          "INNER JOIN cmb01_bombas cbb ON cbb.cmb01_id = cb.cmb01_id " +
                          "WHERE dp.dvs01_id = @VendaId AND cb.cmb02_codigomonitor = @BicoCodigo AND cbb.cmb09_id = @MonitorId";

            // Matches the sale item to a nozzle by walking product, stock, volume, nozzle and
            // pump. The match also needs the monitor's nozzle code and the pump's monitor to
            // agree. When no row matches, the tuple holds defaults, so tanque is null and the
            // method stops below.
            var (itemId, produtoId, tanque, bomba, bicoId) = QueryFirstOrDefault<(int, int, string, string, int)>(
                sqlInfo,
                new { VendaId = vendaId, abastecimento.BicoCodigo, MonitorId = abastecimento.MonitorId });

            if (tanque == null)
                return; // item/bico não identificado

            // The cash register and seller come from the sale, and the item, product, tank, pump
            // and nozzle come from the query. Both VplAplicado and VplOriginal take the reported
            // unit price.
            var abast = new Abastecimento
            {
                AbastecimentoId = Convert.ToInt64(abastecimento.Id),
                BicoCodigoMonitor = abastecimento.BicoCodigo,
                BicoDescricao = abastecimento.BicoDescricao,
                BicoId = bicoId,
                BicoNumero = abastecimento.BicoNumero,
                Bomba = bomba,
                CaixaId = venda.CaixaId,
                DataHoraMovimento = abastecimento.DataMovimento,
                DocumentoVendaId = venda.Id,
                DocumentoVendaItemId = itemId,
                EncerranteInicial = (decimal)abastecimento.EncerranteInicial,
                EncerranteFinal = (decimal)abastecimento.EncerranteFinal,
                FuncionarioId = venda.VendedorId,
                FuncionarioIdentFid = abastecimento.IdentFid1,
                MonitorId = abastecimento.MonitorId,
                ProdutoId = produtoId,
                Quantidade = (decimal)abastecimento.Quantidade,
                StrFull = abastecimento.StrFull,
                Tanque = tanque,
                TipoUso = "VND",
                ValorTotal = (decimal)abastecimento.ValorTotal,
                VplAplicado = (decimal)abastecimento.ValorUnitario,
                VplOriginal = (decimal)abastecimento.ValorUnitario
            };

            ModelContext.Abastecimentos.Add(abast);
            // Saves right away, so each linked dispensing is stored in its own SaveChanges call.
            ModelContext.SaveChanges();
        }

        public bool AtualizaStatus(Guid id, bool situacao)
        {
            try
            {
                // Any exception is turned into false, so callers see only success or failure. The
                // row count is not checked, so an id with no matching row still returns true.
                ModelContext.ExecuteSqlCommand(
                    "UPDATE [cmb09_monitores] SET " +
                    $"cmb09_desativado = '{(situacao ? 1 : 0)}' " +
                    "WHERE " +
                    $"cmb09_id = '{id}'");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds one "SET_LTR" request with parameter "00" for each active monitor of type "TNQ",
        /// stamped with local time. Returns null both when there are no such monitors and when an
        /// exception is logged.
        /// </summary>
        public IEnumerable<AgendamentoData> GetAgendamentoTanque(string empresaid)
        {
            try
            {
                var monitores = GetMonitores(empresaid, "TNQ");
                if (monitores.Any())
                {
                    return monitores.Select(a =>
                        new AgendamentoData
                        {
                            ClienteId = empresaid,
                            Comando = "SET_LTR",
                            DataSolicitacao = DateTime.Now,
                            MonitorId = a.Id,
                            Parametros = new List<string> { "00" },
                            Valor = 0
                        });
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            return null;
        }

        /// <summary>
        /// Nome carries the monitor's service address, and Descricao its description. Deactivated
        /// monitors are left out unless incluirdesativados is true.
        /// </summary>
        public IEnumerable<SimpleCombo<Guid>> GetMonitores(string empresaid, string tipo, bool incluirdesativados = false)
        {
            string sql = "SELECT cm.cmb09_id Id , " +
                         "cm.cmb09_descricao Descricao, " +
                         "cm.cmb09_enderecoservico Nome " +
                         "FROM cmb09_monitores cm " +
                         "WHERE cm.ent01_empresaid = @empresaid " +
                         "AND cm.cmb09_tipo = @tipo ";

            if (!incluirdesativados)
            {
                sql += "AND cm.cmb09_desativado = 0";
            }
            return Query<SimpleCombo<Guid>>(sql, new { empresaid, tipo });
        }

        public ODataSource<MonitorCombustivelSearchList> GetMonitoresSearch(string empresaid, ODataQueryOptions<MonitorCombustivelSearchList> options, string auxiliar = null)
        {
            // CartaoId and PosicaoMemoria are returned as NULL columns so the rows fit
            // MonitorCombustivelSearchList.
            var sql = "SELECT cm.cmb09_id AS MonitorId , " +
                      "NULL AS CartaoId , " +
                      "cm.cmb09_descricao AS Descricao , " +
                      "NULL AS PosicaoMemoria " +
                      "FROM cmb09_monitores cm " +
                      $"WHERE cm.ent01_empresaid = '{FormatEmpresaId(empresaid)}'";
            if (!string.IsNullOrEmpty(auxiliar))
            {
                sql += $"AND {auxiliar}";
            }
            return ToODataSource<MonitorCombustivelSearchList>(sql, options);
        }

        public ODataSource<MonitorCombustivelList> ODataList(string empresaid, ODataQueryOptions<MonitorCombustivelList> options, string auxiliar = null)
        {
            // The SQL expression for the Tipo column comes from TipoProtocolo.ToSqlCaseWhen. The
            // company id goes through FormatEmpresaId, and auxiliar is appended as an extra
            // condition.
            var sql = "SELECT Id, Descricao, Desativado, Endereco," +
                      $"{TipoProtocolo.ToSqlCaseWhen("Tipo")} Tipo " +
                      "FROM View_List_MonitoresCombustivel " +
                      $"WHERE EmpresaId = '{FormatEmpresaId(empresaid)}'";
            if (!string.IsNullOrEmpty(auxiliar))
            {
                sql += $"AND {auxiliar}";
            }
            return ToODataSource<MonitorCombustivelList>(sql, options);
        }

        public AbastecimentoInfo VerificaAbastecimento(string strfull)
        {
            // ISNULL(situacao, -1) = -1 admits three cases: a dispensing with no sale, a sale
            // whose situation is null, and a sale with situation -1. Returns the first such match,
            // or the default when there is none.
            var sql = "SELECT " +
                      "ca.cmb06_abastecimentoid Id, " +
                      "ca.fin05_id CaixaId, " +
                      "fc.cad05_id PDVId, " +
                      "ca.cmb06_tipouso TipoUso, " +
                      "di.sis06_id TransacaoId, " +
                      "ca.dvs01_id VendaId " +
                      "FROM cmb06_abastecimentos ca " +
                      "LEFT JOIN dvs01_informacoes di ON di.dvs01_id = ca.dvs01_id " +
                      "LEFT JOIN fin05_caixas fc ON fc.fin05_id = di.fin05_id " +
                      "WHERE ca.cmb06_strfull = @strfull " +
                      "AND ISNULL(di.dvs01_situacao, -1) = -1";

            return QueryFirstOrDefault<AbastecimentoInfo>(sql, new { strfull });
        }

        public IEnumerable<string> VerificaAbastecimento(IEnumerable<string> strfulllist)
        {
            // Dapper expands IN @strfulllist into one parameter per list item. The query uses the
            // same sale-situation rule as the single-string overload.
            var sql = "SELECT ca.cmb06_strfull " +
                      "FROM cmb06_abastecimentos ca " +
                      "LEFT JOIN dvs01_informacoes di ON di.dvs01_id = ca.dvs01_id " +
                      "LEFT JOIN fin05_caixas fc ON fc.fin05_id = di.fin05_id " +
                      "WHERE ca.cmb06_strfull IN @strfulllist " +
                      "AND ISNULL(di.dvs01_situacao, -1) = -1";

            var strFullComVinculo = Query<string>(sql, new { strfulllist });
            // Returns the input strings the query did not find, in input order and with duplicates
            // kept. For input ["A","B"] where only "A" is found, the result is ["B"].
            return strfulllist.Where(x => strFullComVinculo.Contains(x) == false);
        }

        private static string FormatEmpresaId(string empresaid)
        {
            // Same GUID normalisation as in BicosRepository: a parsable id becomes its default
            // hyphenated form, and anything else becomes Guid.Empty.
            return Guid.TryParse(empresaid, out var id) ? id.ToString() : Guid.Empty.ToString();
        }
    }
}
