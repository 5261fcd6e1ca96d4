/*
 * Keeps the daily per-company, per-product fuel sheets stored in lfs01_lmc, each with per-tank
 * opening and closing stock, received volumes and pump readings. GetLMCInfo builds an unsaved
 * proposal for the next sheet from the latest saved sheet date, closed cash-register readings,
 * incoming invoices and tank measurements. AddOrUpdate saves a sheet, then updates tank closing
 * balances and calls the transactions repository with the code "LMC-PES". Delete removes the stock
 * movements tagged with that same code and the sheets they came from. Some queries bind the
 * company id as a Dapper parameter, while others format it and dates straight into the SQL text.
 */
using System;
using FenteDex.BaseModels.LivrosFiscais;
using System.Collections.Generic;
using System.Linq;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using System.Web.Http.OData.Query;
using System.Data;
using FenteDex.BaseModels.LivrosFiscais.Lists;
using Dapper;
using FenteDex.BaseModels.LivrosFiscais.Proxy;
using System.Data.Entity;
using System.Net;

namespace FenteDex.Repository.LivroFiscal
{
    /// <summary>
    /// Built on RepositoryBase&lt;LMC&gt;; the methods rely on its ModelContext and UserId members
    /// and its Query, QueryFirstOrDefault, ExecuteSqlCommand and ToODataSource helpers.
    /// </summary>
    public class LMCRepository : RepositoryBase<LMC>
    {
        public override object AddOrUpdate(LMC entity)
        {
            #region IF NEW ENTITY

            // An Id of 0 marks a sheet that has not been saved yet. Only new sheets get the system
            // time and author, so editing a sheet keeps the values from its first save.
            if (entity.Id == 0)
            {
                entity.DataHoraSistema = DateTime.Now;
                // UserId must have a value here; on a Nullable without one, .Value throws.
                entity.UsuarioId = UserId.Value;
            }

            #endregion

            // The save runs before the two steps below because they pass entity.Id as the origin
            // of the stock balance and the transaction.
            base.AddOrUpdate(entity);

            #region ATUALIZAR O SALDO DO TANQUE (ESTOQUE FECHAMENTO)

            // The repository shares this ModelContext. LMCEstoqueFechamento must not be null,
            // because ToList throws on a null sequence.
            using (var estRep = new Estoques.EstoquesRepository(ModelContext))
                estRep.SetSaldoFinalVolumeCombustivel(entity.EmpresaId, entity.ProdutoId, entity.Data, entity.Id, entity.LMCEstoqueFechamento.ToList());

            #endregion

            #region TRANSAÇÃO

            using (var traRepo = new Sistema.TransacoesRepository(ModelContext))
                traRepo.HandleTransacao("LMC-PES", entity.Id.ToString(), UserId.ToString());

            #endregion

            // Always returns true; a failure in any step reaches the caller only as an exception.
            return true;
        }

        /// <summary>
        /// First the stock movements created by the sheets to be deleted are reversed. Then this sheet and every
        /// later sheet of the same company and product are deleted, which keeps the date sequence
        /// without gaps.
        /// </summary>
        public override bool Delete(string id)
        {
            // The single @Id parameter feeds both statements. The inner subquery uses it to look
            // up the sheet's date, company and product.
            var parameters = new DynamicParameters();
            parameters.Add("@Id", id);

            // Only movements whose origin is this sheet or a later sheet of the same company and product are removed.
            var queryStr = @"DELETE FROM est02_movimentacoes WHERE sis06_id = 'LMC-PES' AND est02_origemid IN
                            (SELECT
                            CAST(a.lfs01_id AS VARCHAR(20))
                            FROM [lfs01_lmc] a,
                            (SELECT
                            a.lfs01_data Data,
                            a.ent01_id EmpresaId,
                            a.prd01_id ProdutoId
                            FROM [lfs01_lmc] a
                            WHERE (a.lfs01_id = @Id)) b
                            WHERE (a.ent01_id = b.EmpresaId)
                            AND (a.prd01_id = b.ProdutoId)
                            AND (a.lfs01_data >= b.Data))";

            //#2022-10-06 Estorna a movimentação
            ExecuteSqlCommand(queryStr, CommandType.Text, parameters);

            // Runs after the movement delete because both statements find their rows through this
            // sheet's record. Deleting sheets first would leave their LMC-PES movements with no
            // sheet to match. For example, with sheets on days 10, 11 and 12 of one product,
            // deleting day 11 removes days 11 and 12 and their movements. An unknown id matches
            // nothing in either statement, so the method returns false.
            queryStr = @"DELETE FROM [lfs01_lmc] WHERE (lfs01_id IN
                            (SELECT
                            a.lfs01_id
                            FROM [lfs01_lmc] a,
                            (SELECT
                            a.lfs01_data Data,
                            a.ent01_id EmpresaId,
                            a.prd01_id ProdutoId
                            FROM [lfs01_lmc] a
                            WHERE (a.lfs01_id = @Id)) b
                            WHERE (a.ent01_id = b.EmpresaId)
                            AND (a.prd01_id = b.ProdutoId)
                            AND (a.lfs01_data >= b.Data)))";
            //#2022-10-06 Exclui
            return ExecuteSqlCommand(queryStr, CommandType.Text, parameters) > 0;
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // Only the first key is used, and it must parse as an int; a non-numeric key throws
            // FormatException. The lookup is by Id alone.
            var id = int.Parse(keyValues[0].ToString());

            // The projection pulls the sheet's columns and its four child collections into one
            // anonymous object in a single query. FirstOrDefault returns null when no sheet has
            // that Id.
            var result = ModelContext.LMC.Where(e => e.Id == id).Select(e =>
                new
                {
                    e.Id,
                    e.EmpresaId,
                    e.ProdutoId,
                    e.UsuarioId,
                    e.Data,
                    e.DataHoraSistema,
                    e.EstoqueAbertura,
                    e.EstoqueEscriturado,
                    e.EstoqueFechamento,
                    e.IsPerdasSobrasDentroTolerado,
                    e.NumeroFolha,
                    e.Observacao,
                    e.PerdasSobras,
                    e.TotalRecebido,
                    e.ValorAcumuladoMes,
                    e.ValorVendas,
                    e.VolumeDisponivel,
                    e.VolumeVendido,
                    LMCEstoqueAbertura = e.LMCEstoqueAbertura.Select(y => new
                    {
                        LMCId = y.LMCId,
                        y.Tanque,
                        y.Estoque
                    }),
                    LMCEstoqueFechamento = e.LMCEstoqueFechamento.Select(y => new
                    {
                        LMCId = y.LMCId,
                        y.Tanque,
                        Estoque = y.Estoque
                    }),
                    LMCVolumeRecebido = e.LMCVolumeRecebido.Select(y => new
                    {
                        y.Id,
                        LMCId = y.LMCId,
                        y.NumeroNF,
                        y.Tanque,
                        y.VolumeRecebido
                    }),
                    LMCLeituras = e.LMCLeituras.Select(y => new
                    {
                        LMCId = y.LMCId,
                        y.Bico,
                        y.Abertura,
                        y.Afericao,
                        y.Ajuste,
                        y.Bomba,
                        y.Fechamento,
                        y.Filtro,
                        y.Tanque,
                        y.TotalVendido,
                        y.VolumeVendido,
                        y.VPL
                    })
                }).FirstOrDefault();

            return result;
        }

        /// <summary>
        /// BETWEEN is inclusive and both sides compare the date part only. For example, a range
        /// from day 1 to day 5 matches a sheet stamped late on day 5. The result is true when any
        /// sheet of that company and product falls in the range.
        /// </summary>
        public bool ExisteLmcNaData(Guid empresaId, DateTime datainicial, DateTime datafinal, int produtoId)
        {
            var queryStr = @"SELECT ll.lfs01_id
                            FROM lfs01_lmc ll
                            WHERE " +
                            string.Format("CAST(ll.lfs01_data AS DATE) BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}' ", datainicial, datafinal) +
                            string.Format("AND ll.ent01_id = '{0}' ", empresaId) +
                            string.Format("AND ll.prd01_id = {0};", produtoId);
            return QueryFirstOrDefault<long?>(queryStr, null) != null;
        }

        /// <summary>
        /// Collects the three inputs a caller needs to decide on a deletion: whether the date is
        /// locked in the financial module, and how many sheets Delete would remove from that date
        /// onward. The third is the company's allowed maximum, which defaults to 31.
        /// </summary>
        public LMCExclusaoInfo GetLMCExclusaoInfo(Guid empresaid, int produtoid, DateTime data)
        {
            using (var repo = new Financeiro.MovimentacoesPCBloqueadasRepository())
                return new LMCExclusaoInfo()
                {
                    IsDataBloqueadaFinanceiro = repo.IsDataBloqueada(empresaid, data),
                    QtdeDeRegistrosParaExclusao = GetLMCQtdeRegistrosParaExclusao(empresaid, produtoid, data),
                    QtdeMaximaPermitidaParaExclusao = GetLMCMaximaDeDiasPermitidosParaExclusaoQtdeRegistrosParaExclusao(empresaid)
                };
        }

        /// <summary>
        /// Builds an unsaved LMC proposal and persists nothing.
        /// </summary>
        public LMC GetLMCInfo(string empresaid, int produtoid, DateTime? data)
        {
            // The date is resolved first because every part of the proposal below is computed for
            // that date.
            var datalmc = GetLMCData(empresaid, produtoid, data);

            using (var caixaRepo = new Financeiro.CaixasVendasRepository())
            using (var medicaoRepo = new Combustiveis.MedicoesRepository())
            {
                var isCaixaAberto = caixaRepo.VerificaCaixaAberto(datalmc, empresaid);

                var newLMC = new LMC
                {
                    CaixaAberto = isCaixaAberto,
                    Data = datalmc,
                    EmpresaId = Guid.Parse(empresaid),
                    LMCBloqueado = datalmc.Date == DateTime.Now.Date,
                    LMCEstoqueAbertura = GetLMCEstoqueAbertura(empresaid, produtoid, datalmc),
                    LMCEstoqueFechamento = medicaoRepo.GetMedicaoLMC(empresaid, produtoid, datalmc),
                    LMCLeituras = GetLMCVolumeVendido(empresaid, produtoid, datalmc),
                    LMCVolumeRecebido = GetLMCVolumeRecebido(empresaid, produtoid, datalmc),
                    NumeroFolha = GetLMCNumeroFolha(empresaid, produtoid),
                    ProdutoId = produtoid,
                    UsuarioId = UserId.Value,
                    ValorAcumuladoMes = GetLMCValorAcumuladoDoMes(empresaid, produtoid, datalmc),
                };

                // A null list is left as it is, and only an empty list is replaced by the computed
                // one. Example: tank "01" opens at 1000, receives 500 and sells 300, so its
                // closing stock becomes 1200.
                if (newLMC.LMCEstoqueFechamento != null && !newLMC.LMCEstoqueFechamento.Any())
                    newLMC.LMCEstoqueFechamento =
                        GetLMCEstoqueFechamento(newLMC.LMCEstoqueAbertura.ToList(),
                        newLMC.LMCVolumeRecebido.ToList(),
                        newLMC.LMCLeituras.ToList());

                return newLMC;
            }
        }

        /// <summary>
        /// Compares lfs01_data with the given day at midnight instead of casting to DATE, so a row
        /// with a time part does not match. When produtoid is null, a sheet of any product on that
        /// day counts.
        /// </summary>
        public bool IsExisteLMC(string empresaid, int? produtoid, DateTime data)
        {
            var queryStr = @"SELECT TOP (1) a.lfs01_id
                            FROM [lfs01_lmc] a
                            WHERE (a.ent01_id = @EmpresaId) " +
                string.Format("AND (a.lfs01_data = '{0:yyyy/MM/dd}') ", data);
            if (produtoid != null)
                queryStr += string.Format("AND (a.prd01_id = {0})", produtoid.Value);

            return QueryFirstOrDefault<int?>(queryStr, new { EmpresaId = empresaid }) != null;

        }

        /// <summary>
        /// Single quotes in empresaId are doubled so the value stays inside its SQL literal; a null
        /// empresaId becomes ''. The inner joins drop sheets whose product or user row is missing.
        /// Rows come newest date first, then by product name, before ToODataSource applies the
        /// OData options.
        /// </summary>
        public ODataSource<LMCList> ODataList(string empresaId, ODataQueryOptions<LMCList> options)
        {
            var queryStr = @"SELECT lmc.lfs01_id AS Id
                            ,lmc.lfs01_data AS Data
                            ,lmc.lfs01_numerofolha AS Folha
                            ,pr.prd01_id AS ProdutoId
                            ,pr.prd01_codigo AS ProdutoCodigo
                            ,pr.prd01_descricao AS ProdutoNome
                            ,lmc.lfs01_estoqueabertura AS EstoqueAbertura
                            ,lmc.lfs01_totalrecebido AS TotalRecebido
                            ,lmc.lfs01_volumedisponivel AS VolumeDisponivel
                            ,lmc.lfs01_volumevendido AS VolumeVendido
                            ,lmc.lfs01_estoqueescriturado AS EstoqueEscriturado
                            ,lmc.lfs01_estoquefechamento AS EstoqueFechamento
                            ,lmc.lfs01_isperdassobrasdentrotolerado AS IsPerdasSobrasDentroTolerado
                            ,lmc.lfs01_perdassobras AS PerdasSobras
                            ,us.seg02_login AS Usuario 
                            FROM 
                            [lfs01_lmc] lmc
                            INNER JOIN [prd01_produtos] pr
                            ON lmc.prd01_id = pr.prd01_id 
                            INNER JOIN [seg02_usuarios] us
                            ON lmc.seg02_id = us.seg02_id 
                            WHERE 
                            lmc.ent01_id = '" + empresaId?.Replace("'", "''") + @"'
                            ORDER BY 
                            lmc.lfs01_data DESC,pr.prd01_descricao ASC";

            return base.ToODataSource<LMCList>(queryStr, options);
        }

        /// <summary>
        /// Returns one PDF per sheet in the range, in the order the ids come back from the query.
        /// </summary>
        public List<byte[]> PrintPorPeriodo(string empresaid, int produtoid, DateTime? dataI, DateTime? dataF)
        {
            var serverName = ModelContext.Database.Connection.DataSource;
            var dbName = ModelContext.Database.Connection.Database;
            // The report receives the current connection's server and database names plus the
            // company id. The sheet id and the PDF format are appended for each download below.
            var url = SystemInfo.ReportServerUrl + "/livrosfiscais/lmc" + "&ServerName=" + serverName + "&DbName=" + dbName + "&EmpresaId=" + empresaid;

            // The range covers from the first second of dataI through the last second of dataF, so
            // both days count in full.
            var queryStr = @"SELECT ll.lfs01_id FROM lfs01_lmc ll WHERE " +
                            string.Format("ll.lfs01_data BETWEEN '{0:yyyy/MM/dd 00:00:00}' AND '{1:yyyy/MM/dd 23:59:59}' ", dataI, dataF) +
                            string.Format("AND ll.prd01_id = {0} ", produtoid) +
                            "AND ll.ent01_id = @EmpresaId ";

            var idsLMC = Query<long>(queryStr, new { EmpresaId = empresaid });

            // An empty range throws instead of returning an empty list.
            if (!idsLMC.Any())
                throw new Exception("Não foram encontrados registros para o período informado!");

            List<byte[]> result = new List<byte[]>();

            // Downloads run one after another with the process's default Windows credentials. A
            // failed download throws and discards the PDFs already fetched.
            using (var client = new System.Net.WebClient())
            {
                client.UseDefaultCredentials = true;
                foreach (var id in idsLMC)
                {
                    var data = client.DownloadData(url + string.Format("&IdLMC={0}", id) + "&rs:Format=PDF");
                    result.Add(data);
                }
            }
            return result;
        }

        /// <summary>
        /// All the work happens in the SP_LMC_Renumerar stored procedure. The result is true only
        /// when ExecuteSqlCommand reports a count above zero.
        /// </summary>
        public bool RenumerarMovimentos(Guid empresaid, DateTime datainicial, DateTime datafinal, int reinicionumeracao)
        {
            var parameters = new DynamicParameters();
            parameters.Add("@DataInicial", datainicial);
            parameters.Add("@DataFinal", datafinal);
            parameters.Add("@ReinicioNumeracao", reinicionumeracao);
            parameters.Add("@EmpresaId", empresaid);
            return ExecuteSqlCommand("SP_LMC_Renumerar", CommandType.StoredProcedure, parameters) > 0;
        }

        /// <summary>
        /// Returns true when a sheet dated on or after datamovimento exists for any product in
        /// document documentoid. It also requires an incoming document of the same company,
        /// arriving on or after that date, with a non-reversed DFE-ENT stock movement for a product
        /// whose group has tip04_id 1.
        /// </summary>
        public bool ThereIsLMC(Guid empresaid, DateTime datamovimento, int documentoid)
        {
            var queryStr = @"SELECT TOP (1) f.lfs01_id
                            FROM [dfe01_informacoes] a
                            INNER JOIN [dfe03_produtos] b
                            ON a.dfe01_id = b.dfe01_id
                            INNER JOIN [est02_movimentacoes] c
                            ON b.prd01_id = c.prd01_id
                            AND c.est02_origemid = a.dfe01_id
                            INNER JOIN [prd01_produtos] d
                            ON b.prd01_id = d.prd01_id
                            INNER JOIN [prd03_grupos] e
                            ON d.prd03_id = e.prd03_id
                            INNER JOIN [lfs01_lmc] f
                            ON b.prd01_id = f.prd01_id
                            WHERE " +
                            string.Format("(a.ent01_empresaid = '{0}' ", empresaid) +
                            string.Format("AND f.ent01_id = '{0}') ", empresaid) +
                            "AND c.est02_estornado = 0 " +
                            "AND c.sis06_id <> 'EST-ETO' " +
                            string.Format("AND (CAST(a.dfe01_datahorachegada AS DATE) >= '{0:yyyy/MM/dd}') ", datamovimento) +
                            "AND (a.dfe01_tipooperacao = 'E') " +
                            "AND (c.sis06_id = 'DFE-ENT') " +
                            "AND (e.tip04_id = 1) " +
                            string.Format("AND (f.lfs01_data >= '{0:yyyy/MM/dd}') ", datamovimento) +
                            "AND (f.prd01_id IN " +
                            "(SELECT DISTINCT a.prd01_id FROM [dfe03_produtos] a WHERE " +
                            string.Format("(a.dfe01_id = {0})))", documentoid);
            // TOP (1) stops at the first match, since only existence matters.
            return QueryFirstOrDefault<int?>(queryStr, null) != null;
        }

        #region METODOS PRIVADOS

        /// <summary>
        /// ISNULL gives 31 when the company row has the column empty. A company with no row at all
        /// is not covered by ISNULL and yields whatever QueryFirstOrDefault returns for no rows.
        /// </summary>
        private int GetLMCMaximaDeDiasPermitidosParaExclusaoQtdeRegistrosParaExclusao(Guid empresaid)
        {
            var queryStr = @"SELECT ISNULL(a.sis08_lmcqtdemaximadediaspermitidosparaexclusao, 31)
                            FROM [sis08_parametrosempresas] a
                            WHERE " +
                            string.Format("(a.ent01_empresaid = '{0}')", empresaid);
            return QueryFirstOrDefault<int>(queryStr, null);
        }

        /// <summary>
        /// Counts the same set that Delete removes: sheets of this company and product dated on or
        /// after the given date.
        /// </summary>
        private int GetLMCQtdeRegistrosParaExclusao(Guid empresaid, int produtoid, DateTime data)
        {
            var queryStr = @"SELECT COUNT(*)
                            FROM [lfs01_lmc] a
                            WHERE " +
                            string.Format("(a.ent01_id = '{0}') ", empresaid) +
                            string.Format("AND (a.prd01_id = {0}) ", produtoid) +
                            string.Format("AND (a.lfs01_data >= '{0:yyyy/MM/dd}')", data);
            return QueryFirstOrDefault<int>(queryStr, null);
        }

        /// <summary>
        /// The doubled braces leave a literal {0} in the SQL, which the calls below fill with "="
        /// or "&lt;". Tanks come from cash-register readings, and each tank opens with the closing
        /// stock of the latest earlier sheet of the same company, or 0 when there is none.
        /// RIGHT('00' + tank, 2) pads tank numbers, so "1" becomes "01" and "12" stays "12".
        /// </summary>
        private List<LMCEstoqueAbertura> GetLMCEstoqueAbertura(string empresaid, int produtoid, DateTime data)
        {
            var queryStr = @"WITH tanques AS (SELECT
                            RIGHT('00' + fcl.fin23_tanque, 2) Tanque,
                            0 Estoque
                            FROM fin05_caixas fc
                            INNER JOIN [fin23_caixas-leiturasdecombustiveis] fcl ON fcl.fin05_id = fc.fin05_id
                            WHERE " +
                            string.Format("CAST(fc.fin05_datahoraabertura AS DATE) {{0}} '{0:yyyy/MM/dd}' ", data) +
                            string.Format("AND fcl.prd01_id = {0} ", produtoid) +
                            "AND fc.ent01_empresaid = @EmpresaId " +
                            "GROUP BY fcl.fin23_tanque) " +
                            "SELECT tanques.Tanque, " +
                            "ISNULL ((SELECT TOP(1) llf.lfs03_estoque FROM lfs01_lmc ll " +
                            "INNER JOIN lfs03_lmcestoquedefechamento llf ON llf.lfs01_id = ll.lfs01_id " +
                            "WHERE " +
                            string.Format("CAST(ll.lfs01_data AS DATE) < '{0:yyyy/MM/dd}' ", data) +
                            "AND RIGHT('00' + llf.lfs03_tanque, 2) = tanques.Tanque " +
                            "AND ll.ent01_id = @EmpresaId " +
                            "ORDER BY ll.lfs01_data DESC), 0) Estoque FROM tanques;";

            var result = Query<LMCEstoqueAbertura>(string.Format(queryStr, "="), new { EmpresaId = empresaid }).ToList();

            // When no register was opened on the day itself, the tank list is taken from registers
            // opened on any earlier day.
            if (!result.Any())
                result = Query<LMCEstoqueAbertura>(string.Format(queryStr, "<"), new { EmpresaId = empresaid }).ToList();

            return result;
        }

        /// <summary>
        /// Closing stock per tank equals opening stock plus received volume minus sold volume, then
        /// rounded. Receipts and readings are matched to tanks by exact string, which works because
        /// all three queries pad tank numbers to two digits. Rows for a tank with no opening entry
        /// are ignored, and an empty opening list gives an empty result.
        /// </summary>
        private List<LMCEstoqueFechamento> GetLMCEstoqueFechamento(List<LMCEstoqueAbertura> estAbertura, List<LMCVolumeRecebido> volRecebido, List<LMCLeituras> volVendido)
        {
            List<LMCEstoqueFechamento> Lista = new List<LMCEstoqueFechamento>();

            foreach (var item in estAbertura)
            {
                var estFechamento = new LMCEstoqueFechamento();
                estFechamento.Estoque = item.Estoque;
                estFechamento.Tanque = item.Tanque;
                Lista.Add(estFechamento);
            }

            if (Lista.Any())
            {
                foreach (var item in volRecebido)
                {
                    var estoque = Lista.FirstOrDefault(a => a.Tanque == item.Tanque);

                    if (estoque != null)
                        estoque.Estoque += item.VolumeRecebido;
                }
            }

            if (Lista.Any())
            {
                foreach (var item in volVendido)
                {
                    var estoque = Lista.FirstOrDefault(a => a.Tanque == item.Tanque);
                    if (estoque != null)
                        estoque.Estoque -= item.VolumeVendido;
                }
            }

            if (Lista.Any())
            {
                foreach (var item in Lista)
                {
                    item.Estoque = item.Estoque.Round();
                }
            }

            return Lista;
        }

        /// <summary>
        /// When the product has sheets, the next date is the day after the latest one, e.g. day 14
        /// leads to day 15. Without sheets, the requested date is used if a closed register was
        /// opened that day. Failing that, it takes the closing date of the earliest-opened closed
        /// register, and finally today.
        /// </summary>
        private DateTime GetLMCData(string empresaid, int produtoid, DateTime? dataLMC)
        {
            var queryStr = @"SELECT MAX(l.lfs01_data) Data FROM lfs01_lmc l " +
                           "WHERE l.ent01_id = @EmpresaId " +
                           string.Format("AND l.prd01_id = {0} ", produtoid);
            var result = QueryFirstOrDefault<DateTime?>(queryStr, new { EmpresaId = empresaid });

            if (!result.HasValue)
            {
                var queryStr2 = string.Empty;
                if (dataLMC.HasValue)
                {
                    queryStr2 = "SELECT TOP(1) cx.fin05_datahorafechamento FROM fin05_caixas cx " +
                                "WHERE cx.ent01_empresaid = @EmpresaId " +
                                string.Format(" AND CAST(cx.fin05_datahoraabertura AS DATE) = '{0:yyyy-MM-dd}' ", dataLMC.Value) +
                                "AND cx.fin05_datahorafechamento IS NOT NULL ";

                    result = QueryFirstOrDefault<DateTime?>(queryStr2, new { EmpresaId = empresaid });
                    if (result.HasValue)
                        return dataLMC.Value;
                }

                queryStr2 = "SELECT TOP(1) cx.fin05_datahorafechamento FROM fin05_caixas cx " +
                            "WHERE cx.ent01_empresaid = @EmpresaId " +
                            "AND cx.fin05_datahorafechamento IS NOT NULL " +
                            "ORDER BY cx.fin05_datahoraabertura";

                result = QueryFirstOrDefault<DateTime?>(queryStr2, new { EmpresaId = empresaid });
                // The closing timestamp, not the opening one, supplies the date, with its time cut
                // off.
                return result == null ? DateTime.Now.Date : result.GetValueOrDefault().Date;
            }
            else
            {
                // Runs the same MAX query again; the latest date it returns is moved forward one
                // day.
                var datamaxlmc = QueryFirstOrDefault<DateTime?>(queryStr, new { EmpresaId = empresaid });
                return datamaxlmc == null && !dataLMC.HasValue ? DateTime.Now.Date : datamaxlmc.Value.AddDays(1);
            }
        }

        /// <summary>
        /// Reads the number of the most recently dated sheet and adds one, e.g. 7 becomes 8. With
        /// no sheet the query yields 0, which is raised to 1 and then incremented to 2.
        /// </summary>
        private int GetLMCNumeroFolha(string empresaid, int produtoid)
        {
            var queryStr = "SELECT TOP(1) a.lfs01_numerofolha NumeroFolha FROM [lfs01_lmc] a " +
                           "WHERE (a.ent01_id = @EmpresaId) AND " +
                           string.Format("(a.prd01_id = {0}) ", produtoid) +
                           "ORDER BY a.lfs01_data DESC";
            var numeroFolha = QueryFirstOrDefault<int>(queryStr, new { EmpresaId = empresaid });

            if (numeroFolha == 0)
                numeroFolha = 1;

            numeroFolha++;

            return numeroFolha;
        }

        /// <summary>
        /// Returns the running month value of the latest sheet in the same month and year as data,
        /// rounded to two decimals. A month with no sheet gives the default 0. {0:MM} writes "03",
        /// which SQL reads as the number 3.
        /// </summary>
        private decimal GetLMCValorAcumuladoDoMes(string empresaid, int produtoid, DateTime data)
        {
            var queryStr = @"SELECT TOP(1) ROUND(a.lfs01_valoracumuladomes, 2) ValorAcumuladoMes FROM [lfs01_lmc] a " +
                            "WHERE (a.ent01_id = @EmpresaId) " +
                            string.Format("AND (a.prd01_id = {0}) ", produtoid) +
                            string.Format("AND (MONTH(a.lfs01_data) = {0:MM}) ", data) +
                            string.Format("AND (YEAR(a.lfs01_data) = {0:yyyy}) ", data) +
                            "ORDER BY a.lfs01_data DESC";
            return QueryFirstOrDefault<decimal>(queryStr, new { EmpresaId = empresaid });
        }

        /// <summary>
        /// Sums incoming invoice quantities for the product that arrived on the given day, using
        /// only entry documents of type DFE-ENT. Each stock row is rounded to whole units before
        /// summing, and the result has one row per invoice number and tank.
        /// </summary>
        private List<LMCVolumeRecebido> GetLMCVolumeRecebido(string empresaid, int produtoid, DateTime data)
        {
            var queryStr = @"SELECT di.dfe01_numero NumeroNF
                        ,RIGHT('00' + ev.est09_tanquenumero, 2) Tanque
						,SUM(ROUND(dp2.dfe13_quantidade,0)) AS VolumeRecebido
                        FROM dbo.dfe01_informacoes AS di INNER JOIN dbo.dfe03_produtos AS dp ON dp.dfe01_id = di.dfe01_id
						INNER JOIN dbo.dfe13_produtosestoques AS dp2 ON dp2.dfe01_id = dp.dfe01_id AND dp2.dfe03_id = dp.dfe03_id
						INNER JOIN dbo.est09_volumes AS ev ON ev.est09_id = dp2.est09_id
                        WHERE " +
                            "(di.ent01_empresaid = @EmpresaId) " +
                            string.Format("AND (CAST(di.dfe01_datahorachegada AS DATE) = '{0:yyyy/MM/dd}')", data) +
                            string.Format("AND (dp.prd01_id = {0}) ", produtoid) +
                            "AND (di.dfe01_tipooperacao = 'E') " +
                            "AND (di.sis06_id = 'DFE-ENT') " +
                            "GROUP BY di.dfe01_numero,ev.est09_tanquenumero " +
                            "ORDER BY ev.est09_tanquenumero";
            return Query<LMCVolumeRecebido>(queryStr, new { EmpresaId = empresaid }).ToList();
        }

        /// <summary>
        /// TotalVendido is recalculated here, while VolumeVendido is kept from the query. Example:
        /// opening 4000, closing 5000 and calibration 20 give 980, times a VPL of 5.5 makes 5390.
        /// TotalLitragemNegativa flags a closing reading below the opening.
        /// </summary>
        private List<LMCLeituras> GetLMCVolumeVendido(string empresaid, int produtoid, DateTime data)
        {
            var lista = new List<LMCLeituras>();

            foreach (var item in GetLMCVolumeVendido_LeiturasAberturaFechamento(empresaid, produtoid, data))
            {
                lista.Add(new LMCLeituras()
                {
                    Abertura = item.Abertura,
                    Afericao = item.Afericao,
                    Bico = item.Bico,
                    Bomba = item.Bomba,
                    Fechamento = item.Fechamento,
                    Tanque = item.Tanque,
                    TotalLitragemNegativa = item.Fechamento < item.Abertura,
                    TotalVendido = ((item.Fechamento - item.Abertura) - item.Afericao) * item.VPL,
                    VolumeVendido = item.VolumeVendido,
                    VPL = item.VPL
                });
            }

            return lista;
        }

        /// <summary>
        /// The placeholders stand for the opening column {0}, the date comparison {1}, the
        /// aggregate {2} and the calibration expression {3}. Only registers that are closed and
        /// have no fin05_destinoregistro count. Readings are grouped per tank, pump and nozzle,
        /// taking the lowest opening, highest closing and summed calibration. VolumeVendido equals
        /// closing minus opening minus calibration.
        /// </summary>
        private List<LMCVolumeVendido> GetLMCVolumeVendido_LeiturasAberturaFechamento(string empresaid, int produtoid, DateTime data)
        {
            var queryStr = @"WITH cte AS (SELECT
                            RIGHT('00' + fcl.fin23_tanque, 2) Tanque,
                            fcl.fin23_bomba Bomba,
                            fcl.fin23_biconumero Bico,
                            ROUND (fcl.fin23_{0}, 0) Abertura,
                            ROUND (fcl.fin23_fechamento, 0) Fechamento ,
                            {3} Afericao,
                            fcl.fin23_vpl VPL
                            FROM [fin23_caixas-leiturasdecombustiveis] fcl
                            WHERE " +
                          string.Format("fcl.prd01_id = {0} ", produtoid) +
                          "AND (fcl.fin05_id = (SELECT TOP(1) {2} (fc.fin05_id )FROM fin05_caixas fc WHERE fc.ent01_empresaid = @EmpresaId " +
                          string.Format("AND CAST(fc.fin05_datahoraabertura AS DATE) {{1}} '{0:yyyy/MM/dd}' ", data) +
                          "AND fc.fin05_datahorafechamento IS NOT NULL AND fc.fin05_destinoregistro IS NULL GROUP BY CAST(fc.fin05_datahoraabertura AS DATE) ORDER BY CAST(fc.fin05_datahoraabertura AS DATE) DESC) OR fcl.fin05_id = (SELECT TOP(1) MAX (fc.fin05_id) FROM fin05_caixas fc WHERE fc.ent01_empresaid = @EmpresaId " +
                          string.Format("AND CAST(fc.fin05_datahoraabertura AS DATE) {{1}} '{0:yyyy/MM/dd}'", data) +
                          "AND fc.fin05_datahorafechamento IS NOT NULL AND fc.fin05_destinoregistro IS NULL GROUP BY CAST(fc.fin05_datahoraabertura AS DATE) ORDER BY CAST(fc.fin05_datahoraabertura AS DATE) DESC))) SELECT cte.Tanque, cte.Bomba, cte.Bico, {2} (cte.Abertura) Abertura, MAX (cte.Fechamento) Fechamento, SUM(cte.Afericao) Afericao, MAX(cte.VPL) VPL, (MAX (cte.Fechamento) - {2} (cte.Abertura) - SUM (cte.Afericao)) VolumeVendido, ( (MAX (cte.Fechamento) - {2} (cte.Abertura) - SUM (cte.Afericao)) * MAX(cte.VPL)) TotalVendido FROM cte GROUP BY cte.Tanque, cte.Bomba, cte.Bico;";


            // The first pass reads the day's first (MIN id) and last (MAX id) registers, keeping
            // the real opening and calibration. Example: an opening of 10000 in the first
            // register, a closing of 10500 in the last and a calibration of 20 give 480 sold. When
            // the day has a single register, the OR selects its rows only once.
            var result = Query<LMCVolumeVendido>(string.Format(queryStr, "Abertura", "=", "MIN", "ROUND(fcl.fin23_afericao, 0)"), new { EmpresaId = empresaid }).ToList();

            // When nothing was registered on that day, both subqueries point to the last register
            // of the latest earlier day. Its closing reading then serves as both opening and
            // closing, with calibration 0, so every nozzle shows 0 sold.
            if (!result.Any())
                result = Query<LMCVolumeVendido>(string.Format(queryStr, "Fechamento", "<", "MAX", "0"), new { EmpresaId = empresaid }).ToList();

            return result;
        }

        #endregion
    }
}
