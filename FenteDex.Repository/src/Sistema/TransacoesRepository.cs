/*
 * Applies configurable transactions (sis06_transacoes rows) to origin documents such as fiscal
 * entry documents, sales documents, financial titles and postings, cash registers and
 * current-account movements, and also manages the transaction records and their per-company
 * financial parameters. HandleTransacao is the main path: it loads the transaction, then,
 * according to its flags, recomputes product cost, moves stock, posts or reverses financial
 * entries and queues a PC job, each step fed by a private Get...Info method that reads the origin
 * document with raw SQL. HandleTransacaoByPeriodo repeats that path for every matching transaction
 * and document in a date range. The Agendar... methods and HandleTransacaoPC do no processing
 * themselves; they write Hangfire job records whose Args string lines up position by position with
 * the Parameters type list. The multi-result reads pass ModelContext.CurrentTransaction, so they
 * see rows written earlier in the same unit of work.
 */
#region

using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.DocumentosVendas.Lists;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Produtos.Proxy;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.EFLibrary;
using FenteDex.EFLibrary.Infrastructure.Repository;
using FenteDex.EFModel;
using FenteDex.Library;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Base;
using FenteDex.Repository.Financeiro;
using FenteDex.Repository.Produtos;

#endregion

namespace FenteDex.Repository.Sistema
{
    /// <summary>
    /// Repository for Transacao entities. ModelContext, UserId (with RootId as fallback), Logger
    /// and the Query, QueryFirstOrDefault, JsonQuery, ExecuteSqlCommand, AddOrUpdate and
    /// ToODataSource helpers used throughout are inherited through RepositoryBase.
    /// HangfireJobsRepository, MovimentacoesEstoqueRepository and FinanceiroRepository are created
    /// with this ModelContext, while ProdutosCustosRepository is created with null.
    /// </summary>
    public class TransacoesRepository : RepositoryBase<Transacao>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Parameterless overload; a plain new TransacoesRepository() binds here rather than to the
        /// optional-argument constructor, because C# prefers the overload that needs no default
        /// values.
        /// </summary>
        public TransacoesRepository()
            : base()
        {
        }

        /// <summary>
        /// Hands the given context, or null, straight to the base, so callers can make several
        /// repositories work on one ModelDb and its transaction.
        /// </summary>
        public TransacoesRepository(ModelDb modelcontext = null)
            : base(modelcontext)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Turns a value into a T-SQL string literal for the scripts that splice ids in instead of
        /// binding parameters: it wraps the text in single quotes and doubles each embedded quote,
        /// so ab'c becomes 'ab''c', while null becomes the bare keyword NULL.
        /// </summary>
        private static string ToSqlLiteral(string value)
        {
            return value == null ? "NULL" : "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Loads one transaction with its CFOP links and its per-company document parameters as an
        /// anonymous object, or null when no row matches. The id is keyValues[0] turned into a
        /// string, so an empty keyValues array throws IndexOutOfRangeException and a null first
        /// value throws NullReferenceException.
        /// </summary>
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            var searchId = keyValues[0].ToString();

            // Entity Framework translates the whole projection into one query.
            // GerarTituloFinanceiro is derived per parameter row: it is true when TipoBaixa or
            // TipoTituloFinanceiro is non-empty, so a row with TipoBaixa X and no title type still
            // reports true, and it is false only when both are null or empty.
            return ModelContext.Transacoes.Where(x => x.Id == searchId)
                .Select(x => new
                {
                    x.Id,
                    x.AcaoEstoque,
                    x.AfetaFinanceiro,
                    x.AfetaCustoProduto,
                    x.Descricao,
                    Cfops = x.Cfops.Select(c => new
                    {
                        c.CfopId,
                        c.GeraCusto,
                        c.GeraEstoque,
                        c.GeraFinanceiro,
                        c.TransacaoId,
                    }),

                    x.MovimentaPC,
                    x.Origem, 
                    x.PermitidanoCaixa,
                    x.TipoLancamentoCaixa,
                    x.TipoPlanoDeConta,
                    Parametros = x.Parametros.Select(p => new
                    {p.AcaoContaCorrente,
                    p.DocumentoFinanceiroId,
                    DocumentoFinanceiroDescricao = p.DocumentoFinanceiro.Descricao,
                    p.EmpresaId,
                    p.ForcaEmissaoDFe,
                    p.ForcaIdentificacaoCliente,
                    GerarTituloFinanceiro = !string.IsNullOrEmpty(p.TipoBaixa) || !string.IsNullOrEmpty(p.TipoTituloFinanceiro),
                    p.PermiteTroco,
                    p.PermitirTipoTroco,
                    p.TransacaoId,
                    p.TipoBaixa,
                    p.TipoTituloFinanceiro
                        })
                }).FirstOrDefault();
        }

        /// <summary>
        /// Rotina para criar a JOB do evento ECONF
        /// </summary>
        private void AgendarEventoEconf(Guid empresaId,string transacaoId, string origemId, string origem,bool isCancelamento)
        {
            // The jobs repository shares this ModelContext, so the delete it performs and the job
            // created below go through the same context.
            using (var hangfireRepository = new HangfireJobsRepository(ModelContext))
            {
                // Parameters names the target method's argument types in order and must match Args
                // position for position: PerformContext pairs with null, long with the [sis18id]
                // placeholder, then Guid empresaId, string origemId, string origem and bool
                // isCancelamento, the last four written as quoted text.
                var parametros = new[] { "Hangfire.Server.PerformContext, Hangfire.Core", typeof(long).FullName, typeof(Guid).FullName, typeof(string).FullName,typeof(string).FullName, typeof(bool).FullName };
                //Monta os parametros
                var args = "[null, [sis18id], " + $"'{empresaId}', " + $"'{origemId}', " + $"'{origem}', " + $"'{isCancelamento}'" + "]";

                // The job is stored with Enqueue false. Its Tipo is the same value that DeleteJob
                // receives below when a cancellation arrives.
                var jobData = new JobData
                {
                    Args = args,
                    EmpresaId = empresaId.ToString(),
                    Enqueue = false,
                    InvocationData = new InvocationData
                    {
                        Parameters = parametros,
                        Method = "EventoEconf",
                        Type = "FenteDex.Controllers.HangFireServices, " + "FenteDex.Controllers",
                    },
                    Tipo = "JOB-DFE01-ECONF",
                    Transacao = transacaoId,
                };

                // On cancellation, pending jobs of this type for the origin are removed first.
                // When DeleteJob reports true the method ends there; only when it reports false is
                // a job created, carrying isCancelamento true.
                if (isCancelamento)
                {
                    //Remove JOB não iniciadas do lote
                    var jobsDelete = hangfireRepository.DeleteJob(origemId, "JOB-DFE01-ECONF");
                    if (jobsDelete) return;
                }

                ModelContext.Hangfire_CreateJob(jobData);
            }
        }

        /// <summary>
        /// Reads what cost recalculation needs for an origin document. Only DFE01 has a script;
        /// every other origin returns null, which HandleTransacao logs as a warning and skips. The
        /// first result set is the document header, and the second gives one row per product and
        /// cost-flag pair.
        /// </summary>
        private TrsCustoInfo GetCustosInfo(string transacaoid, string origem, string origemid)
        {
            TrsCustoInfo trs;
            string scriptSql;

            switch (origem)
            {
                case TransacaoOrigem.DFE01:
                    // Unit real cost is the product's summed line totals (unit value × quantity
                    // plus surcharge, freight, other and insurance, minus discount) plus the tax
                    // rows marked dfe04_compoemcusto = 1, divided by the summed quantity. Example:
                    // 10 units at 5.00 with 2.00 freight and 3.00 of cost-forming tax gives (50 +
                    // 2 + 3) / 10 = 5.50.
                    scriptSql = "SELECT di.dfe01_id Id , di.dfe01_datahoraemissao DataHoraMovimento , di.ent01_empresaid EmpresaId, CONCAT('DOCUMENTO FISCAL DE ENTRADA [ID:',di.dfe01_id,' - NÚMERO: ',di.dfe01_numero,' - SÉRIE: ',di.dfe01_serie) Historico FROM dfe01_informacoes di WHERE di.dfe01_id = @origemid; SELECT dp.prd01_id ProdutoId , ((SUM (((dp.dfe03_valorunitario * dp.dfe03_quantidade) + dp.dfe03_valoracrescimo + dp.dfe03_valorfrete + dp.dfe03_valoroutras + dp.dfe03_valorseguro) - dp.dfe03_valordesconto) + ISNULL (SUM (dpt.dfe04_valor), 0)) / SUM (dp.dfe03_quantidade)) CustoReal , SUM (dp.dfe03_quantidade) Quantidade ,dp.dfe03_gerarcusto GeraCusto FROM dfe03_produtos dp LEFT JOIN (SELECT dfe01_id, dfe03_id, SUM (dfe04_valor) dfe04_valor FROM dfe04_produtostributos WHERE dfe04_compoemcusto = 1 GROUP BY dfe01_id, dfe03_id) dpt ON dpt.dfe01_id = dp.dfe01_id AND dpt.dfe03_id = dp.dfe03_id LEFT JOIN rel32_sis06xaux03 re32 ON re32.sis06_id = @transacaoid AND re32.aux03_id = dp.dfe03_codigocfop WHERE dp.dfe01_id = @origemid GROUP BY dp.prd01_id,dp.dfe03_gerarcusto;";
                    break;

                default:
                    return null;
            }

            // Runs both statements in one round trip on the context's connection, inside its
            // current transaction, so the reads see rows written earlier in that transaction.
            using (var multiResult = ModelContext.DbConnection.QueryMultiple(scriptSql, new { origemid, transacaoid }, ModelContext.CurrentTransaction))
            {
                trs = multiResult.ReadFirstOrDefault<TrsCustoInfo>();

                // A missing header row means the origin id has no document. The exception names
                // both the transaction and the origin id so the failing pair can be found.
                if (trs == null)
                    throw new Exception("Não foi possível obter as informações do lançamento! (" + transacaoid + "-" + origemid + ")");

                // The buffered read (true) materializes the rows into a list before the grid
                // reader is disposed at the end of the using block; HandleTransacao iterates
                // Custos after this method has returned.
                trs.Custos = multiResult.Read<TrsCustoData>(true);
            }

            return trs;
        }

        /// <summary>
        /// Finds the company id, as text, that owns an origin document so HandleTransacaoPC can tag
        /// its job. Each origin reads its own table; FIN25 goes through the posting's cash
        /// register, and LFS01 uses ent01_id. An origin without a case, or an id with no row,
        /// yields null.
        /// </summary>
        private string GetEmpresaByOrigem(Transacao transacao, string origemid)
        {
            string script;
            switch (transacao.Origem)
            {
                case TransacaoOrigem.DFE01:
                    script = "SELECT CAST(di.ent01_empresaid AS VARCHAR(40)) FROM dfe01_informacoes di WHERE di.dfe01_id = @origemid;";
                    break;

                case TransacaoOrigem.DVS01:
                    script = "SELECT CAST(di.ent01_empresaid AS VARCHAR(40)) FROM dvs01_informacoes di WHERE di.dvs01_id = @origemid;";
                    break;

                case TransacaoOrigem.FIN03:
                    script = "SELECT CAST(ft.ent01_empresaid AS VARCHAR(40)) FROM fin03_titulos ft WHERE ft.fin03_id = @origemid;";
                    break;

                case TransacaoOrigem.FIN04:
                    script = "SELECT CAST(ft.ent01_empresaid AS VARCHAR(40)) FROM fin04_tituloslancamentos ft WHERE ft.fin04_id = @origemid;";
                    break;

                case TransacaoOrigem.FIN05:
                    script = "SELECT CAST(fc.ent01_empresaid AS VARCHAR(40)) FROM fin05_caixas fc WHERE fc.fin05_id =  @origemid;";
                    break;

                case TransacaoOrigem.FIN09:
                    script = "SELECT CAST(mc.ent01_empresaid AS VARCHAR(40)) FROM fin09_movimentacoescc mc WHERE mc.fin09_id =  @origemid;";
                    break;

                case TransacaoOrigem.FIN25:
                    script = "SELECT CAST(fc.ent01_empresaid AS VARCHAR(40)) FROM [fin25_caixas-lancamentos] fcl INNER JOIN fin05_caixas fc ON fc.fin05_id = fcl.fin05_id WHERE fcl.fin25_id = @origemid;";
                    break;

                case TransacaoOrigem.LFS01:
                    script = "SELECT CAST(ll.ent01_id AS VARCHAR(40)) FROM lfs01_lmc ll WHERE ll.lfs01_id = @origemid;";
                    break;

                default:
                    return null;
            }

            return QueryFirstOrDefault<string>(script, new { origemid });
        }

        /// <summary>
        /// Builds the financial picture of an origin document as one JSON object and deserializes
        /// it into TrsFinanceiroInfo. FOR JSON PATH, WITHOUT_ARRAY_WRAPPER turns the single header
        /// row into an object, and each correlated subquery with FOR JSON PATH becomes a nested
        /// array (Pagamentos, Faturas, Lancamentos, MovimentosCC, Trocos). Ids go in through
        /// ToSqlLiteral, UsuarioId is UserId or RootId when UserId has no value, and origins
        /// without a case return null.
        /// </summary>
        private TrsFinanceiroInfo GetFinanceiroInfo(string transacaoid, string origem, string origemid)
        {
            string script;

            switch (origem)
            {
                case TransacaoOrigem.DFE01:
                    // DFE01 takes the current account from the company's EMP entity-type link and
                    // lists the dfe06 payments. Each payment's OrigemId joins the document and
                    // payment ids with a dash, and Numero joins them with a slash, so document 7,
                    // payment 2 gives OrigemId 7-2 and Numero 7/2.
                    script = "SELECT di.dfe01_id Id, re.fin07_controleid ContaCorrenteId, di.dfe01_datahoraemissao DataHoraMovimento, di.ent01_empresaid EmpresaId, CONCAT('DOCUMENTO FISCAL DE ENTRADA [ID:',di.dfe01_id,' - NÚMERO: ',di.dfe01_numero,' - SÉRIE: ',di.dfe01_serie,']') Historico " + $", (SELECT dp.aux10_id DocumentoFinanceiroId, dp.fin10_id DocumentoFinanceiroInfoId, CONCAT (dp.dfe01_id, '-', dp.dfe06_id) OrigemId, CONCAT (dp.dfe01_id, '/', dp.dfe06_id) Numero, dp.dfe06_tipo Tipo, dp.dfe06_valor Valor FROM dfe06_pagamento dp WHERE dp.dfe01_id = {ToSqlLiteral(origemid)} FOR JSON PATH) Pagamentos" +
                        $", {ToSqlLiteral(transacaoid)} TransacaoId" + $", '{(UserId.HasValue ? UserId.Value : RootId)}' UsuarioId " + $"FROM dfe01_informacoes di INNER JOIN rel01_ent01xtip01 re ON di.ent01_empresaid = re.ent01_id AND re.tip01_id = '{TipoEntidade.EMP}' WHERE di.dfe01_id = {ToSqlLiteral(origemid)} FOR JSON PATH, WITHOUT_ARRAY_WRAPPER ";
                    break;

                case TransacaoOrigem.FIN03:
                    // FIN03 returns only Id, taken from the title's fin03_origemid rather than its
                    // own id, the ids of the postings linked through rel17, and UsuarioId. With no
                    // TransacaoId, date or company it mainly serves the reversal path, which
                    // undoes each listed posting and then the Id.
                    script = "SELECT ft.fin03_origemid Id " + $", (SELECT rf.fin04_id Id FROM rel17_fin03xfin04 rf WHERE rf.fin03_id = {ToSqlLiteral(origemid)} FOR JSON PATH) Lancamentos" + $", '{(UserId.HasValue ? UserId.Value : RootId)}' UsuarioId " + $"FROM fin03_titulos ft WHERE ft.fin03_id = {ToSqlLiteral(origemid)} FOR JSON PATH, WITHOUT_ARRAY_WRAPPER";
                    break;

                case TransacaoOrigem.FIN04:
                    // FIN04 adds three arrays. Faturas holds only linked titles whose document
                    // type is TipoDocumentoFinanceiro.FAT, with the amount from rel17. Pagamentos
                    // comes from the posting's fin16 negotiation rows. Lancamentos holds the
                    // posting itself as a one-element array.
                    script = "SELECT ft.fin04_id Id, re.fin07_controleid ContaCorrenteId, ft.fin04_datamovimento DataHoraMovimento, ft.ent01_empresaid EmpresaId, CONCAT ('BAIXA DE TÍTULO(S) FINANCEIRO [ID:', ft.fin04_id, ']') Historico, " +
                        $"(SELECT fd.fin07_id ContaCorrenteId, ft.fin10_id DocumentoFinanceiroInfoId, rf.rel17_valor Valor " +
                        $"FROM rel17_fin03xfin04 rf INNER JOIN fin03_titulos ft ON ft.fin03_id = rf.fin03_id INNER JOIN fin10_documentofinanceiroinfo fd ON fd.fin10_id = ft.fin10_id WHERE rf.fin04_id = {ToSqlLiteral(origemid)} AND ft.aux10_id = '{TipoDocumentoFinanceiro.FAT}' FOR JSON PATH) Faturas, " +
                        $"(SELECT  ftn.aux10_id DocumentoFinanceiroId, ftn.fin10_id DocumentoFinanceiroInfoId, CONCAT (ftn.fin04_id, '-', ftn.fin16_id) OrigemId, CONCAT (ftn.fin04_id, '/', ftn.fin16_id) Numero, ftn.fin16_tipo Tipo, ftn.fin16_valor Valor " +
                        $" FROM  [fin16_tituloslancamentos-negociacao] ftn " +
                        $" WHERE  ftn.fin04_id = {ToSqlLiteral(origemid)} FOR JSON PATH) Pagamentos, " +
                        $"(SELECT tl.fin04_id Id , tl.fin04_datalancamento DataLancamento, tl.fin04_datamovimento DataMovimento, tl.fin04_datapagamento DataPagamento, tl.fin04_estornado Estornado, tl.fin04_taxa Taxa, tl.tip06_id TipoLancamentoId, tl.sis06_id Transacaoid, tl.fin04_valor Valor FROM fin04_tituloslancamentos tl WHERE tl.fin04_id = {ToSqlLiteral(origemid)} FOR JSON PATH) Lancamentos, " +
                        $"{ToSqlLiteral(transacaoid)} TransacaoId" + $", '{(UserId.HasValue ? UserId.Value : RootId)}' UsuarioId " + $"FROM fin04_tituloslancamentos ft INNER JOIN rel01_ent01xtip01 re ON ft.ent01_empresaid = re.ent01_id AND re.tip01_id = '{TipoEntidade.EMP}' WHERE ft.fin04_id = {ToSqlLiteral(origemid)} FOR JSON PATH, WITHOUT_ARRAY_WRAPPER";
                    break;

                case TransacaoOrigem.FIN05:
                    // FIN05 reads a cash register. The movement date is the opening date with the
                    // time dropped, Historico embeds the opening date as dd/MM/yyyy with shift and
                    // id, and MovimentosCC comes from FN_GetSaldoDHConciliacaoCaixa. No company or
                    // current-account column is selected at the top level, and the inner join
                    // requires the register's operator to exist in ent01_entidades.
                    script = "SELECT  fc.fin05_id Id, CAST(fc.fin05_datahoraabertura AS DATE) DataHoraMovimento, CONCAT('CONC. CAIXA [Abert.:', FORMAT(fc.fin05_datahoraabertura,'dd/MM/yyyy'), 'Turno: ',fc.fin05_turno, 'Id: ',fc.fin05_id, ']') Historico" +
                        $", (SELECT ContaCorrenteId, Data, DataCompensacao, DocumentoFinanceiroId, EmpresaId, EntidadeId, Historico, Origem, OrigemId, Situacao, Tipo, Valor FROM FN_GetSaldoDHConciliacaoCaixa ({ToSqlLiteral(origemid)}) FOR JSON PATH) MovimentosCC" +
                        $", {ToSqlLiteral(transacaoid)} TransacaoId" + $", '{(UserId.HasValue ? UserId.Value : RootId)}' UsuarioId " + $"FROM fin05_caixas fc INNER JOIN ent01_entidades ee ON ee.ent01_id = fc.ent01_operadorid WHERE fc.fin05_id = {ToSqlLiteral(origemid)} FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";
                    break;

                case TransacaoOrigem.FIN09:
                    // FIN09 takes TransacaoId from the movement's own sis06_id instead of the
                    // argument, and takes Pagamentos from the negotiations linked through rel38.
                    script = "SELECT fm.fin09_id Id, re.fin07_controleid ContaCorrenteId, CAST(fm.fin09_data AS DATE) DataHoraMovimento, fm.ent01_empresaid EmpresaId, fm.fin09_historico Historico " +
                        ",(SELECT fn.aux10_id DocumentoFinanceiroId, fn.fin10_id DocumentoFinanceiroInfoId, CONCAT (rf.fin09_id, '-', rf.fin19_id) OrigemId, CONCAT (rf.fin09_id, '/', rf.fin19_id) Numero, fn.fin19_valor Valor FROM rel38_fin09xfin19 rf INNER JOIN fin19_negociacoes fn ON fn.fin19_id = rf.fin19_id WHERE rf.fin09_id = fm.fin09_id FOR JSON PATH) Pagamentos" +
                        ", fm.sis06_id TransacaoId" + $", '{(UserId.HasValue ? UserId.Value : RootId)}' UsuarioId" + $", fm.fin09_valor FROM fin09_movimentacoescc fm INNER JOIN rel01_ent01xtip01 re ON re.ent01_id = fm.ent01_empresaid AND re.tip01_id = '{TipoEntidade.EMP}' AND re.ent01_id = fm.ent01_empresaid WHERE fm.fin09_id = {ToSqlLiteral(origemid)} FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";
                    break;

                case TransacaoOrigem.FIN25:
                    // FIN25 resolves the current account through the operator's FUN link whose
                    // parent is the register's company. Historico is the posting's own description
                    // when its document type is PPG, and otherwise the description of its cash
                    // posting type. No Id or Lancamentos is selected, so on reversal only the
                    // listed payments are undone before CleanFin10.
                    script = "SELECT re.fin07_controleid ContaCorrenteId, fcl.fin25_data DataHoraMovimento, fc.ent01_empresaid EmpresaId, CASE WHEN fcl.aux10_id = 'PPG' THEN fcl.fin25_descricao ELSE tl.tip10_descricao END Historico " +
                        ",(SELECT fn.aux10_id DocumentoFinanceiroId, fn.fin10_id DocumentoFinanceiroInfoId, CONCAT (rf.fin25_id, '-', rf.fin19_id) OrigemId, CONCAT (rf.fin25_id, '/', rf.fin19_id) Numero, fn.fin19_tipo Tipo, fn.fin19_valor Valor FROM rel29_fin25xfin19 rf INNER JOIN fin19_negociacoes fn ON fn.fin19_id = rf.fin19_id WHERE rf.fin25_id = fcl.fin25_id FOR JSON PATH) Pagamentos ," +
                        " fcl.sis06_id TransacaoId " + $", '{(UserId.HasValue ? UserId.Value : RootId)}' UsuarioId " + $", fcl.fin25_valor Valor FROM fin05_caixas fc INNER JOIN [fin25_caixas-lancamentos] fcl ON fcl.fin05_id = fc.fin05_id INNER JOIN rel01_ent01xtip01 re ON re.ent01_id = fcl.ent01_operadorid AND re.tip01_id = '{TipoEntidade.FUN}' AND re.ent01_parentid = fc.ent01_empresaid INNER JOIN tip10_lancamentoscaixa tl ON tl.tip10_id = fcl.tip10_id WHERE fcl.fin25_id = {ToSqlLiteral(origemid)} AND re.tip01_id = '{TipoEntidade.FUN}' FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";
                    break;

                case TransacaoOrigem.DVS01:
                    // DVS01 reads the account through the operator's FUN link under the document's
                    // company and lists dvs03 payments with the same dash and slash ids as DFE01.
                    // Trocos holds only change rows whose document type has
                    // aux10_movimentacontacorrente = 1.
                    script = "SELECT di.dvs01_id Id, re.fin07_controleid ContaCorrenteId , di.dvs01_datahoramovimento DataHoraMovimento , di.ent01_empresaid EmpresaId , CONCAT ('DOCUMENTO DE VENDA [ID: ', di.dvs01_id, ' - CÓDIGO: ', di.dvs01_codigo, ']') Historico , (SELECT dp.aux10_id DocumentoFinanceiroId, dp.fin10_id DocumentoFinanceiroInfoId, CONCAT (dp.dvs01_id, '-', dp.dvs03_id) OrigemId, CONCAT (dp.dvs01_id, '/', dp.dvs03_id) Numero, dp.dvs03_tipo Tipo, dp.dvs03_valor Valor FROM dvs03_pagamentos dp WHERE dp.dvs01_id = di.dvs01_id FOR JSON PATH) Pagamentos, (SELECT dt.dvs01_id InformacaoId , dt.dvs04_id Id , fd.fin07_id ContaCorrenteId , dt.aux10_id DocumentoFinanceiroId , dt.fin10_id DocumentoFinanceiroInfoId , dt.dvs04_origemid OrigemId , dt.dvs04_valor Valor FROM dbo.dvs04_trocos dt INNER JOIN dbo.aux10_documentosfinanceiros ad ON ad.aux10_id = dt.aux10_id INNER JOIN dbo.fin10_documentofinanceiroinfo fd ON fd.fin10_id = dt.fin10_id WHERE dt.dvs01_id = di.dvs01_id AND ad.aux10_movimentacontacorrente = 1 FOR JSON PATH) Trocos" +
                        $", {ToSqlLiteral(transacaoid)} TransacaoId" + $", '{(UserId.HasValue ? UserId.Value : RootId)}' UsuarioId " + $"FROM dvs01_informacoes di INNER JOIN rel01_ent01xtip01 re ON di.ent01_operadorid = re.ent01_id AND re.tip01_id = '{TipoEntidade.FUN}' AND re.ent01_parentid = di.ent01_empresaid WHERE di.dvs01_id = {ToSqlLiteral(origemid)} FOR JSON PATH, WITHOUT_ARRAY_WRAPPER";
                    break;

                default:
                    return null;
            }

            return JsonQuery<TrsFinanceiroInfo>(script);
        }

        /// <summary>
        /// Lists the origin documents of one transaction for a company and a date range. periodo
        /// must be two dates joined by |, as in inicio|fim; without a | the [1] index throws.
        /// BETWEEN on values cast to DATE makes both ends whole days. Origins without a case return
        /// null, which HandleTransacaoByPeriodo turns into an empty sequence.
        /// </summary>
        private IEnumerable<(string OrigemId, bool Estornar)> GetOrigemIds(string empresaid, Transacao transacao, string periodo)
        {
            var script = "";
            var dataInicio = periodo.Split("|")[0];
            var dataFim = periodo.Split("|")[1];
            switch (transacao.Origem)
            {
                case TransacaoOrigem.DFE01:
                    // Only the DFE01 and DVS01 queries select a second column, the Estornar flag.
                    // It is 1 when dfe01_situacao is 3 or dvs01_situacao is -2 and 0 otherwise, so
                    // those documents are reversed instead of posted.
                    script = "SELECT CAST(di.dfe01_id AS VARCHAR(26)), IIF(di.dfe01_situacao = 3, 1, 0) FROM dfe01_informacoes di WHERE di.sis06_id = @transacaoid AND di.ent01_empresaid = @empresaid AND CAST(di.dfe01_datahoraemissao AS DATE) BETWEEN @dataInicio AND @dataFim;";
                    break;

                case TransacaoOrigem.DVS01:
                    script = "SELECT CAST(di.dvs01_id AS VARCHAR(26)), IIF(di.dvs01_situacao = -2, 1, 0) FROM dvs01_informacoes di WHERE di.sis06_id = @transacaoid AND di.ent01_empresaid = @empresaid AND CAST(di.dvs01_datahoramovimento AS DATE) BETWEEN @dataInicio AND @dataFim;";
                    break;

                case TransacaoOrigem.FIN03:
                    script = "SELECT CAST(ft.fin03_id AS VARCHAR(26)) FROM fin03_titulos ft WHERE ft.sis06_id = @transacaoid AND ft.ent01_empresaid = @empresaid AND CAST(ft.fin03_datapagamento AS DATE) BETWEEN @dataInicio AND @dataFim;";
                    break;

                case TransacaoOrigem.FIN04:
                    script = "SELECT CAST(ft.fin04_id AS VARCHAR(26)) FROM fin04_tituloslancamentos ft WHERE ft.sis06_id = @transacaoid AND ft.ent01_empresaid = @empresaid AND CAST(ft.fin04_datamovimento AS DATE) BETWEEN @dataInicio AND @dataFim;";
                    break;

                case TransacaoOrigem.FIN05:
                    // FIN05 ignores the transaction id. It picks the company's registers opened in
                    // the range that have both seg02_id_conciliacao and fin05_datahoraconciliacao
                    // set.
                    script = "SELECT CAST(fc.fin05_id AS VARCHAR(26)) FROM fin05_caixas fc WHERE CAST(fc.fin05_datahoraabertura AS DATE) BETWEEN @dataInicio AND @dataFim AND fc.ent01_empresaid =  @empresaid AND fc.seg02_id_conciliacao IS NOT NULL AND fc.fin05_datahoraconciliacao IS NOT NULL;";
                    break;

                case TransacaoOrigem.FIN09:
                    // FIN09 filters on the fixed transaction id MCC-AVS rather than @transacaoid,
                    // and LFS01 below filters on ent01_id with no transaction filter at all.
                    script = "SELECT CAST(mc.fin09_id AS VARCHAR(26)) FROM fin09_movimentacoescc mc WHERE CAST(mc.fin09_data AS DATE) BETWEEN @dataInicio AND @dataFim AND mc.ent01_empresaid =  @empresaid AND mc.sis06_id = 'MCC-AVS' ";
                    break;

                case TransacaoOrigem.FIN25:
                    script = "SELECT CAST(fcl.fin25_id AS VARCHAR(26)) FROM [fin25_caixas-lancamentos] fcl INNER JOIN fin05_caixas fc ON fc.fin05_id = fcl.fin05_id WHERE fcl.sis06_id = @transacaoid AND fc.ent01_empresaid = @empresaid AND CAST(fcl.fin25_data AS DATE) BETWEEN @dataInicio AND @dataFim;";
                    break;

                case TransacaoOrigem.LFS01:
                    script = "SELECT CAST(ll.lfs01_id AS VARCHAR(26)) FROM lfs01_lmc ll WHERE CAST(ll.lfs01_data AS DATE) BETWEEN @dataInicio AND @dataFim AND ll.ent01_id = @empresaid;";
                    break;

                default:
                    return null;
            }

            // Dapper fills the value tuple from the columns by position, so the select order (id
            // first, flag second) has to stay as written.
            return Query<(string, bool)>(script, new { empresaid, transacaoid = transacao.Id, dataInicio, dataFim });
        }

        /// <summary>
        /// Reads the stock movements an origin document causes. DFE01 and DVS01 have scripts; other
        /// origins return null, which HandleTransacaoEstoque logs and treats as nothing to do. The
        /// first result set is the header, and the later sets are movement rows.
        /// </summary>
        private TrsMovimentacaoEstoqueInfo GetMovimentacoesEstoqueInfo(string transacaoid, string origem, string origemid)
        {
            TrsMovimentacaoEstoqueInfo trs;
            string scriptSql;

            switch (origem)
            {
                case TransacaoOrigem.DFE01:
                    // DFE01 uses the first non-null of arrival, bookkeeping and emission times as
                    // the movement date. Quantities come from the dfe13 rows that split each
                    // product line across stocks and volumes, summed per stock, product, volume
                    // and flag combination.
                    scriptSql = "SELECT di.dfe01_id Id, COALESCE(di.dfe01_datahorachegada, di.dfe01_datahoraescrituracao,di.dfe01_datahoraemissao) DataHoraMovimento, di.ent01_empresaid EmpresaId, CONCAT ('DOCUMENTO FISCAL DE ENTRADA [ID: ', di.dfe01_id, ' - NÚMERO: ', di.dfe01_numero, ' - SÉRIE: ', di.dfe01_serie, ']') Historico FROM dfe01_informacoes di WHERE di.dfe01_id = @origemid; SELECT dpe.est01_id EstoqueId, dp.prd01_id ProdutoId, SUM(dpe.dfe13_quantidade) Quantidade, dpe.est09_id VolumeId ,dp.dfe03_gerarcusto GeraCusto ,dp.dfe03_gerarestoque GeraEstoque ,dp.dfe03_gerarfinanceiro GeraFinanceiro FROM dfe03_produtos dp INNER JOIN dfe13_produtosestoques dpe ON dpe.dfe01_id = dp.dfe01_id AND dpe.dfe03_id = dp.dfe03_id LEFT JOIN rel32_sis06xaux03 re32 ON re32.sis06_id = @transacaoid AND re32.aux03_id = dp.dfe03_codigocfop WHERE dp.dfe01_id = @origemid GROUP BY dpe.est01_id, dp.prd01_id, dpe.est09_id, dp.dfe03_gerarcusto, dp.dfe03_gerarestoque, dp.dfe03_gerarfinanceiro;";
                    break;

                case TransacaoOrigem.DVS01:
                    // Stock comes from the PDV if there is one, otherwise the pump volume's stock,
                    // otherwise the first exit stock of the company that is not fuel. Quantity is
                    // the fuelling quantity when there is one, otherwise quantity × package size.
                    // The third set expands technical sheets into their inputs: 2 units in
                    // packages of 6 with an input factor of 0.5 gives 6 of that input. Inputs
                    // leave the PDV's stock, otherwise the company's first non-fuel exit stock.
                    scriptSql = "SELECT di.dvs01_id Id, di.dvs01_datahoramovimento DataHoraMovimento, di.ent01_empresaid EmpresaId, CONCAT ('DOCUMENTO DE VENDA [ID: ', di.dvs01_id, ' - CÓDIGO: ', di.dvs01_codigo, ']') Historico FROM dvs01_informacoes di WHERE di.dvs01_id = @origemid; SELECT dp.prd01_id ProdutoId, COALESCE(pdv.est01_id, ev.est01_id, est.est01_id) EstoqueId, SUM (ISNULL (ca.cmb06_quantidade, (dp.dvs02_quantidade * dp.dvs02_quantidadeEmbalagem))) Quantidade, ev.est09_id VolumeId, 1 GeraEstoque FROM dvs01_informacoes di  INNER JOIN dvs02_produtos dp ON dp.dvs01_id = di.dvs01_id INNER JOIN prd01_produtos pp ON pp.prd01_id = dp.prd01_id INNER JOIN est01_estoques est ON est.est01_id = (SELECT TOP(1) ee.est01_id FROM est01_estoques ee WHERE ee.est01_saida = 1 AND ee.est01_combustivel = 0 AND ee.ent01_empresaid = di.ent01_empresaid) LEFT JOIN cmb06_abastecimentos ca ON ca.dvs01_id = dp.dvs01_id AND ca.dvs02_id = dp.dvs02_id LEFT JOIN cmb02_bicos cb ON cb.cmb02_id = ca.cmb02_id LEFT JOIN cmb01_bombas cbb ON cbb.cmb01_id = cb.cmb01_id LEFT JOIN est09_volumes ev ON ev.est09_id = cb.est09_id LEFT JOIN cad05_pdvs pdv ON pdv.cad05_id = di.cad05_id WHERE dp.dvs01_id = @origemid GROUP BY dp.prd01_id,ev.est01_id,est.est01_id,pdv.est01_id ,ev.est09_id;SELECT pfi.prd01_id ProdutoId, COALESCE(pdv.est01_id, est.est01_id) EstoqueId, SUM ((dp.dvs02_quantidade * dp.dvs02_quantidadeEmbalagem) * pfi.prd08_quantidade) Quantidade, 1 GeraEstoque FROM dvs01_informacoes di INNER JOIN dvs02_produtos dp ON dp.dvs01_id = di.dvs01_id INNER JOIN prd01_produtos pp ON pp.prd01_id = dp.prd01_id INNER JOIN prd07_fichastecnicas pf ON pf.prd01_id = pp.prd01_id INNER JOIN [prd08_fichastecnicas-insumos] pfi ON pfi.prd07_id = pf.prd07_id INNER JOIN est01_estoques est ON est.est01_id = (SELECT TOP(1) ee.est01_id FROM est01_estoques ee WHERE ee.est01_saida = 1 AND ee.est01_combustivel = 0 AND ee.ent01_empresaid = di.ent01_empresaid) LEFT JOIN cad05_pdvs pdv ON pdv.cad05_id = di.cad05_id WHERE dp.dvs01_id = @origemid GROUP BY pfi.prd01_id, pdv.est01_id, est.est01_id;";
                    break;

                default:
                    return null;
            }

            // This is the same single round trip on the context's connection and current
            // transaction as the cost read.
            using (var multiResult = ModelContext.DbConnection.QueryMultiple(scriptSql, new { origemid, transacaoid }, ModelContext.CurrentTransaction))
            {
                trs = multiResult.ReadFirstOrDefault<TrsMovimentacaoEstoqueInfo>();

                if (trs == null)
                    throw new Exception("Não foi possível obter as informações do lançamento! (" + transacaoid + "-" + origemid + ")");

                // The read is buffered so the rows survive disposal of the grid reader.
                trs.Movimentacoes = multiResult.Read<TrsMovimentacaoEstoque>(true);

                // The DVS01 script has a third result set, the technical-sheet inputs, which is
                // appended to the movements. The DFE01 script has only two, so this read fails
                // there, and the catch leaves Movimentacoes holding the second set alone.
                try
                {
                    trs.Movimentacoes = trs.Movimentacoes.Concat(multiResult.Read<TrsMovimentacaoEstoque>(true));
                }
                catch
                {
                    // Sem informações de estoques de volumes, vai cair aqui
                }
            }

            return trs;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Queues a Hangfire job that runs transaction processing for one origin later. Args
        /// carries, in order, null for PerformContext, the [sis18id] placeholder, the transactions,
        /// the origin id, the current UserId, then Estorno, Enqueue and the three reprocess flags,
        /// mirroring HandleTransacao's parameter order. Parameters must list three strings and five
        /// bools in those same positions.
        /// </summary>
        public void AgendarProcessamentoTransacao(AgendamentoTransacao agendamento)
        {
            var parametros = new[] { "Hangfire.Server.PerformContext, Hangfire.Core", typeof(long).FullName, typeof(string).FullName,
                typeof(string).FullName, typeof(string).FullName, typeof(bool).FullName, typeof(bool).FullName, typeof(bool).FullName, typeof(bool).FullName, typeof(bool).FullName};

            //Monta os parametros
            var args = "[null, [sis18id], " +
                        $"'{agendamento.Transacoes}', " +
                        $"'{agendamento.Origemid}', " +
                        $"'{UserId}', " +
                        $"'{agendamento.Estorno}', " +
                        $"'{agendamento.Enqueue}'," +
                        $"'{agendamento.ReprocessarCusto}'," +
                        $"'{agendamento.ReprocessarEstoque}'," +
                        $"'{agendamento.ReprocessarFinanceiro}'" +
                        "]";

            // The bools and UserId are interpolated inside quotes, so they arrive as 'True' or
            // 'False', and as '' when UserId has no value. The job's own Enqueue is false;
            // agendamento.Enqueue only travels inside Args.
            var jobData = new FenteDex.Library.DataObjects.JobData
            {
                Args = args,
                EmpresaId = agendamento.EmpresaId,
                Enqueue = false,
                InvocationData = new InvocationData
                {
                    Parameters = parametros,
                    Method = "ProcessamentoTransacao",
                    Type = "FenteDex.Controllers.HangFireServices, " + "FenteDex.Controllers",
                },
                OrigemId = agendamento.Origemid,
                Tipo = "JOB-TRS-PROCESSAR",
                Transacao = "TRS-REP",
            };

            ModelContext.Hangfire_CreateJob(jobData);
        }

        /// <summary>
        /// Period variant: Args holds the company, transactions, period, UserId, Estorno and the
        /// three reprocess flags in HandleTransacaoByPeriodo's parameter order, paired with four
        /// string and four bool types in Parameters. No OrigemId is set on the job because it
        /// covers a whole range.
        /// </summary>
        public void AgendarProcessamentoTransacaoPeriodo(AgendamentoTransacao agendamento)
        {
            var parametros = new[] { "Hangfire.Server.PerformContext, Hangfire.Core", typeof(long).FullName, typeof(string).FullName, typeof(string).FullName, typeof(string).FullName, typeof(string).FullName, typeof(bool).FullName, typeof(bool).FullName, typeof(bool).FullName, typeof(bool).FullName };

            //Monta os parametros
            var args =
                "[null, [sis18id], " +
                $"'{agendamento.EmpresaId}', " +
                $"'{agendamento.Transacoes}', " +
                $"'{agendamento.Periodo}', " +
                $"'{UserId}'," +
                $"'{agendamento.Estorno}', " +
                $"'{agendamento.ReprocessarCusto}', " +
                $"'{agendamento.ReprocessarEstoque}',"+
                $"'{agendamento.ReprocessarFinanceiro}'" +
                "]";

            var jobData = new FenteDex.Library.DataObjects.JobData
            {
                Args = args,
                EmpresaId = agendamento.EmpresaId,
                Enqueue = false,
                InvocationData = new InvocationData
                {
                    Parameters = parametros,
                    Method = "ProcessamentoTransacaoPeriodo",
                    Type = "FenteDex.Controllers.HangFireServices, " + "FenteDex.Controllers",
                },
                Tipo = "JOB-TRS-PROCESSAR-PERIODO",
                Transacao = "TRS-REP",
            };

            ModelContext.Hangfire_CreateJob(jobData);
        }

        /// <summary>
        /// Rotina para ckeckar a existencia da transacao
        /// </summary>
        public TransacaoList CheckTransacaoById(string id, bool throwexception = true)
        {
            // Reads through the raw SQL of GetTransacaoById and returns only Id and Descricao.
            // With throwexception false, a missing id gives null instead of an exception.
            var transacao = GetTransacaoById(id);

            if (transacao == null)
            {
                if (throwexception)
                    throw new Exception("Transação com o ID '" + id + "' não foi encontrado!");
                else return null;
            }

            // Mapeia os campos para a View
            return new TransacaoList()
            {
                Id = transacao.Id,
                Descricao = transacao.Descricao
            };
        }

        /// <summary>
        /// Removes every parameter row in rel08 for one transaction and company, inside a
        /// transaction opened on ModelContext.Database. The method returns true on success and
        /// never false: any failure is rolled back, logged and rethrown as a plain Exception
        /// carrying the full message.
        /// </summary>
        public bool DeleteRelationship(string id, string empresaId)
        {
            using (var transaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    var sql =
                       "DELETE FROM dbo.rel08_aux10xent01xsis06 " +
                      "WHERE sis06_id = @id AND ent01_id = @empresaId ";

                    // Both values bind as parameters, and zero matching rows is not an error.
                    ExecuteSqlCommand(sql, CommandType.Text, new DynamicParameters(new { id, empresaId }));

                    transaction.Commit();

                    return true;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException dbEx)
                {
                    transaction.Rollback();

                    // Validation errors from every entity are flattened and joined with newlines
                    // into one message for the log and the rethrown exception.
                    var ret = dbEx.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
                    var fullErrorMessage = string.Join("\n", ret);

                    Logger.Error(fullErrorMessage);
                    throw new Exception(fullErrorMessage);
                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException dbEx)
                {
                    transaction.Rollback();
                    Logger.Error(dbEx);

                    throw new Exception(dbEx.FullMessageException());
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    Logger.Error(ex);

                    throw new Exception(ex.FullMessageException());
                }
            }
        }

        /// <summary>
        /// Método para retornar as informações de uma transação...
        /// já monta o JSON para retorno no tela de edição (apenas 1 registro).
        /// </summary>
        public Transacao GetInfo(string id, string empresaid)
        {
            // Transacao.GetSqlQuery supplies the select for the company, aliased st. This line
            // appends the id filter and FOR JSON so the edit screen receives a single object, with
            // the id spliced in through ToSqlLiteral.
            var sql = Transacao.GetSqlQuery(empresaid) + $"WHERE st.sis06_id = {ToSqlLiteral(id)} FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            return JsonQuery<Transacao>(sql);
        }

        public Transacao GetTransacaoById(string id)
        {
            // Maps the sis06 columns by alias into Transacao and returns null when the id has no
            // row. HandleTransacao relies on the Origem, the flags and the AcaoEstoque read here.
            var script = "SELECT st.sis06_id Id, st.sis06_acaoestoque AcaoEstoque, st.sis06_afetafinanceiro AfetaFinanceiro, st.sis06_afetacustoproduto AfetaCustoProduto, st.sis06_descricao Descricao, st.sis06_movimentapc MovimentaPC, st.sis06_permitidanocaixa PermitidanoCaixa, st.sis06_tipolancamentocaixa TipoLancamentoCaixa, st.sis06_tipoplanodeconta TipoPlanoDeConta, st.sis06_origem Origem FROM sis06_transacoes st " +
                "WHERE st.sis06_id = @id;";

            return QueryFirstOrDefault<Transacao>(script, new { id });
        }

        public IEnumerable<Transacao> GetTransacacoes(string id)
        {
            // This is a prefix match, because the id is followed by % in LIKE. REC matches every
            // id starting with REC, a null id becomes the empty string and matches all
            // transactions, and % or _ inside the id act as wildcards.
            var script = "SELECT st.sis06_id Id, st.sis06_acaoestoque AcaoEstoque, st.sis06_afetafinanceiro AfetaFinanceiro, st.sis06_afetacustoproduto AfetaCustoProduto, st.sis06_descricao Descricao, st.sis06_movimentapc MovimentaPC, st.sis06_permitidanocaixa PermitidanoCaixa, st.sis06_tipolancamentocaixa TipoLancamentoCaixa, st.sis06_tipoplanodeconta TipoPlanoDeConta, st.sis06_origem Origem FROM sis06_transacoes st " +
                "WHERE st.sis06_id LIKE @id + '%';";

            return Query<Transacao>(script, new { id = id ?? string.Empty });
        }

        public object GetTransacaoCombo(string empresaId = "", bool naoExiste = true)
        {
            // Descricao is the upper-cased description followed by the id in parentheses, so id
            // ABC described as Venda shows as VENDA (ABC).
            var script = "SELECT tr.sis06_id AS Id ,CONCAT(UPPER(tr.sis06_descricao),' (',tr.sis06_id,')') As Descricao FROM dbo.sis06_transacoes tr ";

            // With a company id, naoExiste true keeps the transactions not yet configured for that
            // company in rel08, and false keeps only the configured ones. Without a company id,
            // all transactions are returned.
            if (!string.IsNullOrEmpty(empresaId))
                script += $"WHERE tr.sis06_id {(naoExiste ? " NOT IN" : " IN")}( SELECT re.sis06_id FROM dbo.rel08_aux10xent01xsis06 re WHERE re.ent01_id = @empresaId )";

            return Query(script, new { empresaId }).ToList();
        }

        /// <summary>
        /// Checks existence through Entity Framework. A null or empty id throws instead of
        /// returning false.
        /// </summary>
        public bool GetTransacaoExiste(string transacaoId)
        {
            if (string.IsNullOrEmpty(transacaoId))
                throw new Exception("Id da transação não informado!");

            var transacao = ModelContext.Transacoes.FirstOrDefault(t => t.Id == transacaoId);

            return transacao != null;
        }

        /// <summary>
        /// Obtem o nome da transação pelo ID informado.
        /// </summary>
        public string GetTransacaoNomePorId(string transacaoId)
        {
            // Same lookup as GetTransacaoExiste, but it throws when the row is missing and returns
            // the description in upper case.
            if (string.IsNullOrEmpty(transacaoId))
                throw new Exception("Id da transação não informado!");

            var transacao = ModelContext.Transacoes.FirstOrDefault(t => t.Id == transacaoId);

            if (transacao == null)
                throw new Exception("Transação não localizada! ID: " + transacaoId);

            return transacao.Descricao.ToUpper();
        }

        /// <summary>
        /// Reads a transaction's financial parameters for one company and document type, with the
        /// transaction row attached. TipoBaixa comes from the document type table aux10, not from
        /// rel08.
        /// </summary>
        public REL08_AUX10XENT01XSIS06 GetTransacaoParametros(Guid empresaid, string docfinid, string transacaoid)
        {
            //A ORDEM DOS PARAMETROS DA CONSULTA É QUE ESTÁ DEFININDO O QUE SERÁ MAPEADO EM CADA CONJUNTO (REL08 E TRANSACAO)
            var script =
                "SELECT ra.aux10_id DocumentoFinanceiroId, ra.ent01_id EmpresaId, ra.sis06_id TransacaoId, ra.rel08_acaocontacorrente AcaoContaCorrente, ra.rel08_forcaemissaodfe ForcaEmissaoDFe, ra.rel08_forcaidentificacaocliente ForcaIdentificacaoCliente, ra.rel08_permitetroco PermiteTroco, adf.aux10_tipobaixa TipoBaixa, ra.rel08_tipotitulofinanceiro TipoTituloFinanceiro " +
                $"FROM rel08_aux10xent01xsis06 ra INNER JOIN aux10_documentosfinanceiros adf ON adf.aux10_id = ra.aux10_id WHERE " +
                "ra.ent01_id = @empresaid " +
                "AND ra.aux10_id = @docfinid " +
                "AND ra.sis06_id = @transacaoid " +
                "SELECT st.sis06_id Id, st.sis06_acaoestoque AcaoEstoque, st.sis06_afetafinanceiro AfetaFinanceiro, st.sis06_afetacustoproduto AfetaCustoProduto, st.sis06_descricao Descricao, st.sis06_permitidanocaixa PermitidanoCaixa, st.sis06_tipolancamentocaixa TipoLancamentoCaixa, st.sis06_tipoplanodeconta TipoPlanoDeConta, st.sis06_origem Origem FROM sis06_transacoes st " +
                "WHERE st.sis06_id = @transacaoid;";

            REL08_AUX10XENT01XSIS06 trs = null;

            // Both statements run in one round trip on the context's connection and current
            // transaction.
            using (var multiResult = ModelContext.DbConnection.QueryMultiple(script, new { empresaid, docfinid, transacaoid }, ModelContext.CurrentTransaction))
            {
                // No parameter row means null, even when the transaction itself exists; the second
                // result set is then left unread.
                trs = multiResult.ReadFirstOrDefault<REL08_AUX10XENT01XSIS06>();

                //Caso não haja transação configurada, retorna nullo
                if (trs == null)
                    return null;

                // The transaction row comes from the second set and is null if the id is unknown.
                trs.Transacao = multiResult.ReadFirstOrDefault<Transacao>();
            }

            return trs;
        }

        /// <summary>
        /// handle lançamentos de altravés de transações
        /// </summary>
        public bool HandleTransacao(string transacaoid, string origemid, string usuarioid, bool estorno = false, bool enqueue = false, bool reprocessarCusto = false, bool reprocessarEstoque = false, bool reprocessarFinanceiro = false)
        {
            // A null from GetTransacaoById stops the whole run before any step takes place.
            var transacao =
                GetTransacaoById(transacaoid) ??
                throw new Exception("Tipo de transação de origem desconhecida: " + transacaoid);


            //processa estoque e custos apenas nao é modo servidor/sheltter
            if (SystemInfo.DTK_Modo != "S")
            {
                // UserId is filled from usuarioid only when it is not already set, and a non-GUID
                // string makes Guid.Parse throw FormatException. The later steps copy UserId into
                // their repositories.
                if (UserId == null || UserId == Guid.Empty)
                    if (!string.IsNullOrEmpty(usuarioid))
                        UserId = Guid.Parse(usuarioid);

                // Cost work uses a ProdutosCustosRepository built with null rather than this
                // ModelContext. On reversal the cost is only undone. Otherwise, reprocessarCusto
                // first undoes the existing cost for the origin, and the cost is then recomputed
                // from GetCustosInfo.
                if (transacao.AfetaCustoProduto)
                {
                    using (var repProdutosCustos = new ProdutosCustosRepository(null))
                    {
                        if (estorno)
                        {
                            repProdutosCustos.EstornaCusto(transacaoid, origemid);
                        }
                        else
                        {
                            if (reprocessarCusto)
                                repProdutosCustos.EstornaCusto(transacaoid, origemid);

                            var custoInfo = GetCustosInfo(transacao.Id, transacao.Origem, origemid);
                            if (custoInfo == null)
                            {
                                Logger.Warn("HandleTransacao[GetCustosInfo] - '" + transacao.Id +
                                            "' | '" + transacao.Origem + "' | '" + origemid + "'!");
                            }
                            else
                            {
                                // One cost movement is made per product row flagged GeraCusto,
                                // each stamped with the header's date, company and history and
                                // with the transaction id as Origem.
                                foreach (var custoData in custoInfo.Custos)
                                {
                                    if (custoData.GeraCusto)
                                    {
                                        repProdutosCustos.MovimentaCusto(new ProdutoCusto
                                        {
                                            CustoReal = custoData.CustoReal,
                                            DataMovimento = custoInfo.DataHoraMovimento,
                                            EmpresaId = custoInfo.EmpresaId,
                                            Historico = custoInfo.Historico,
                                            Origem = transacao.Id,
                                            OrigemId = origemid,
                                            ProdutoId = custoData.ProdutoId,
                                            Quantidade = custoData.Quantidade
                                        });
                                    }
                                }
                            }
                        }
                    }
                }

                // Stock runs only when AcaoEstoque is non-empty. With reprocessarEstoque the
                // existing movements are first reversed with reprocessar set, and the normal call
                // then posts or reverses according to estorno.
                if (!string.IsNullOrEmpty(transacao.AcaoEstoque))
                {
                    if (reprocessarEstoque)
                    {
                        HandleTransacaoEstoque(transacao, origemid, true, reprocessar: true);
                    }

                    this.HandleTransacaoEstoque(transacao, origemid, estorno);
                }
            }

            // The financial step sits outside the mode check, so it runs in every DTK_Modo,
            // including S. Reprocessing follows the stock pattern: a reversal with reprocessar
            // set, then the normal call.
            if (transacao.AfetaFinanceiro || transacaoid == "CON-CAT") //CONCILIAÇÃO DE CARTÃO TEM QUE ATUALIZAR FINANCEIRO, MAS NAO AFETA FINANCEIRO
            {
                if (reprocessarFinanceiro)
                {
                    HandleTransacaoFinanceira(transacao, origemid, true, null, reprocessar: true);
                }

                //processa financeiro
                HandleTransacaoFinanceira(transacao, origemid, estorno);
            }

            // PC jobs are queued only outside mode S and only for transactions with MovimentaPC,
            // and enqueue is passed through to the job.
            if (SystemInfo.DTK_Modo != "S")
            {
                //processa PC, se a transação possuir essa configuração          
                if (transacao.MovimentaPC)
                {
                    HandleTransacaoPC(transacao, origemid, estorno, enqueue);
                }
            }

            // Every path that does not throw returns true.
            return true;
        }

        /// <summary>
        /// Processes every transaction whose id starts with transacaoid, and for each one every
        /// document of the company in the period, one document at a time through HandleTransacao.
        /// The reversal flag for each document comes from its Estornar column.
        /// </summary>
        public bool HandleTransacaoByPeriodo(string empresaid, string transacaoid, string periodo, string usuarioid, bool estorno, bool reprocessarCusto = false, bool reprocessarEstoque = false, bool reprocessarFinanceiro = false)
        {
            //busca todas as transações com prefixo TRANSACAOID
            var transacoes = GetTransacacoes(transacaoid) ??
                throw new Exception("Tipo de transação de origem desconhecida: " + transacaoid);

            foreach (var transacao in transacoes)
            {
                var isList = false;
                // isList is false for the first document of each transaction and true afterwards.
                // It goes in as enqueue, so only the first PC job of each transaction is created
                // with Enqueue false.
                // An origin with no period query gives null, and the transaction is skipped.
                foreach (var origem in GetOrigemIds(empresaid, transacao, periodo) ?? Enumerable.Empty<(string OrigemId, bool Estornar)>())
                {
                    //Processamento individual, vai processar cada documento por vez e reprocessar caso já tenha lançamentos 
                    HandleTransacao(transacao.Id, origem.OrigemId, usuarioid, origem.Estornar, isList, reprocessarCusto, reprocessarEstoque, reprocessarFinanceiro);
                    isList = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Posts or reverses stock for one origin document, using a MovimentacoesEstoqueRepository
        /// that shares ModelContext and receives this UserId.
        /// </summary>
        public bool HandleTransacaoEstoque(Transacao transacao, string origemid, bool estorno, bool reprocessar = false)
        {
            using (var repGerEstRepository = new MovimentacoesEstoqueRepository(ModelContext))
            {
                repGerEstRepository.UserId = UserId;

                var movimentacoesInfo = GetMovimentacoesEstoqueInfo(transacao.Id, transacao.Origem, origemid);
                // An origin with no script yields null, which is logged as a warning and reported
                // as success.
                if (movimentacoesInfo == null)
                {
                    Logger.Warn("HandleTransacaoEstoque[GetMovimentacoesEstoqueInfo] - '" + transacao.Id +
                        "' | '" + transacao.Origem + "' | '" + origemid + "'!");
                    return true;
                }

                //processa movimentação de estoques
                foreach (var trsStoques in movimentacoesInfo.Movimentacoes)
                {
                    // Rows with zero or negative quantity, or not flagged GeraEstoque, are
                    // skipped. DVS01 rows carry GeraEstoque 1 from the script, while DFE01 rows
                    // take it from the product line.
                    if (trsStoques.Quantidade <= 0 || !trsStoques.GeraEstoque) continue;
                    // Each row carries the transaction's AcaoEstoque, the header date and history,
                    // and the stock id as text. VolumeId passes as null when the row has no
                    // volume, as with technical-sheet inputs.
                    repGerEstRepository.MovimentaEstoque(transacao.Id, transacao.AcaoEstoque, origemid,
                        movimentacoesInfo.DataHoraMovimento, movimentacoesInfo.Historico,
                        trsStoques.ProdutoId, trsStoques.Quantidade, estorno,
                        trsStoques.EstoqueId.ToString(), trsStoques.VolumeId?.ToString(), false, reprocessar);
                }
            }

            return true;
        }

        /// <summary>
        /// Posts or reverses financial entries for one origin document. A caller may pass a
        /// prepared TrsFinanceiroInfo to skip the query; otherwise it comes from GetFinanceiroInfo.
        /// </summary>
        public bool HandleTransacaoFinanceira(Transacao transacao, string origemid, bool estorno, TrsFinanceiroInfo trsfinanceiroInfo = null, bool reprocessar = false)
        {
            //processa financeiro
            var financeiroInfo = trsfinanceiroInfo ?? GetFinanceiroInfo(transacao.Id, transacao.Origem, origemid);

            if (financeiroInfo == null)
            {
                //SE O SISTEMA ACESSAR ESSE ALERTA, SIGNIFICA QUE A TRANSAÇÃO EM QUESTÃO NÃO PREENCHEU O PROCESSAMENTO FINANCEIRO QUANDO DEVERIA (TEM PERIFIL FINANCEIRO).
                //NÃO DEVE ENTRAR NESSA SITUAÇÃO, SE CAIR AQUI, FAZER O REPROCESSAMENTO DO DOCUMENTO ORIGEM DA TRANSAÇÃO.
                Logger.Warn("HandleTransacaoFinanceira[GetFinanceiroInfo] - '" + transacao.Id + "' | '" + transacao.Origem + "' | '" + origemid + "'!");
            }
            else if (transacao.AfetaFinanceiro || transacao.Id == "CON-CAT")
            {
                // Work happens only when the transaction affects financials or is CON-CAT; for any
                // other transaction passed in directly, nothing is done and true is still
                // returned. The FinanceiroRepository shares ModelContext and this UserId.
                using (var repFinanceiro = new FinanceiroRepository(ModelContext))
                {
                    repFinanceiro.UserId = UserId;

                    // Reversal runs in this order: each listed posting, then each payment by its
                    // own OrigemId under the original transaction id, then the document's own Id
                    // when present, and finally CleanFin10. Null collections and an empty Id are
                    // skipped.
                    if (estorno)
                    {
                        if (financeiroInfo.Lancamentos != null)
                        {
                            foreach (var lancamento in financeiroInfo.Lancamentos)
                            {
                                repFinanceiro.EstornaTituloLancamento(lancamento.Id, reprocessar);
                            }
                        }

                        //TRATA EXCEÇÃO DO CTE (Transação se propaga no modelo do documento registrado na Negociação)
                        if (financeiroInfo.Pagamentos != null)
                        {
                            foreach (var pagamento in financeiroInfo.Pagamentos)
                            {
                                repFinanceiro.EstornaFinanceiro(transacao.Id, pagamento.OrigemId, reprocessar); //PASSANDO A TRANSAÇÃO ORIGINAL
                            }
                        }

                        //ESTORNA O Documento em si
                        if (!string.IsNullOrEmpty(financeiroInfo.Id))
                        {
                            repFinanceiro.EstornaFinanceiro(transacao.Id, financeiroInfo.Id, reprocessar);
                        }

                        repFinanceiro.CleanFin10();
                    }
                    else
                    {
                        // Posting hands the whole info object, with its nested payments, invoices,
                        // postings, change and account movements, to MovimentaFinanceiro.
                        repFinanceiro.MovimentaFinanceiro(financeiroInfo);
                    }

                    //Verifica se a transação de recepção, tem que gerar o EVENTO CONFIRMAÇÃO DE RECEPÇÃO
                    if (transacao.Id.StartsWith("REC-"))
                    {
                        // For transaction ids starting with REC-, an ECONF job is scheduled after
                        // both posting and reversal, with estorno passed as the cancellation flag.
                        AgendarEventoEconf(financeiroInfo.EmpresaId, transacao.Id, origemid, transacao.Origem, estorno);
                    }
                }
            }
            return true;
        }

        public ODataSource<TransacaoList> ODataList(System.Web.Http.OData.Query.ODataQueryOptions<TransacaoList> options, string empresaId)
        {
            // Lists the company's transactions from View_List_Transacoes, with the company id
            // spliced in through ToSqlLiteral. The OData options are passed on to ToODataSource
            // together with the script.
            var scriptSql = $"SELECT Id ,Descricao ,EmpresaId FROM View_List_Transacoes WHERE EmpresaId = {ToSqlLiteral(empresaId)} ";

            return ToODataSource<TransacaoList>(scriptSql, options);
        }

        /// <summary>
        /// Inserts or updates one financial parameter row, keyed by company, transaction and
        /// document type, using its own ModelDb and transaction, separate from ModelContext. A
        /// malformed empresaId makes Guid.Parse throw, and the empty GUID and a missing transaction
        /// id are rejected. Any failure is rolled back and rethrown with the full message.
        /// </summary>
        public bool SetParametrosFinanceirosTransacaoPorDocumento(REL08_AUX10XENT01XSIS06 parametros, string empresaId)
        {
            using (var com = new ModelDb())
            {
                using (var transaction = com.Database.BeginTransaction())
                {
                    try
                    {
                        var empresaGuid = Guid.Parse(empresaId);

                        if (empresaGuid == Guid.Empty)
                            throw new Exception("ID da empresa ativa é inválido!");

                        if (string.IsNullOrEmpty(parametros.TransacaoId))
                            throw new Exception("ID da transação não informado!");

                        var parametro = com.REL08_AUX10XENT01XSIS06
                            .Where(r => r.EmpresaId == empresaGuid &&
                                        r.TransacaoId == parametros.TransacaoId &&
                                        r.DocumentoFinanceiroId == parametros.DocumentoFinanceiroId)
                            .FirstOrDefault();

                        // On insert the given object is added as it is, so its own EmpresaId, not
                        // empresaGuid, is what gets stored.
                        if (parametro == null)
                        {
                            com.Entry(parametros).State = System.Data.Entity.EntityState.Added;
                        }
                        else
                        {
                            // On update, only the seven setting columns are copied, and the key
                            // columns of the found row stay as they are.
                            parametro.AcaoContaCorrente = parametros.AcaoContaCorrente;
                            parametro.ForcaEmissaoDFe = parametros.ForcaEmissaoDFe;
                            parametro.ForcaIdentificacaoCliente = parametros.ForcaIdentificacaoCliente;
                            parametro.PermiteTroco = parametros.PermiteTroco;
                            parametro.PermitirTipoTroco = parametros.PermitirTipoTroco;
                            parametro.TipoBaixa = parametros.TipoBaixa;
                            parametro.TipoTituloFinanceiro = parametros.TipoTituloFinanceiro;

                            com.Entry(parametro).State = System.Data.Entity.EntityState.Modified;
                        }

                        com.SaveChanges();

                        transaction.Commit();

                        return true;
                    }
                    catch (Exception ex)
                    {
                        transaction.Rollback();
                        throw new Exception(ex.FullMessageException());
                    }
                }
            }
        }

        /// <summary>
        /// Runs HandleTransacao for every sales document in the date range whose dvs01_situacao is
        /// -1, using each document's own transaction id. The end date is extended to 23:59:59 so
        /// the whole last day is included.
        /// </summary>
        public void TransacionaVendasPeriodo(DateTime datainicial, DateTime datafinal)
        {
            var script =
                    "SELECT di.dvs01_id Id , di.sis06_id TransacaoId FROM dvs01_informacoes di WHERE " +
                   $"di.dvs01_datahoramovimento BETWEEN '{datainicial:yyyy/MM/dd}' AND '{datafinal:yyyy/MM/dd} 23:59:59'" +
                    "AND di.dvs01_situacao = -1;"
                ;

            var dvs = Query<DocumentoVendaList>(script);
            var count = 0;

            //Para evitar o count, chama a lista primeiro na memória
            var total = dvs.Count();
            foreach (var doc in dvs)
            {
                count++; ;
                // UserId.ToString() on an empty nullable gives the empty string, which
                // HandleTransacao ignores when filling UserId.
                HandleTransacao(doc.TransacaoId, doc.Id.ToString(), UserId.ToString());
                // Saving after each document persists its context changes before the next one is
                // processed.
                ModelContext.SaveChanges();
            }
        }

        /// <summary>
        /// Handle lançamentos de automaticos de apontamentos no periodo de conciliação (etão em AFT)
        /// </summary>
        public void HandleTransacaoPC(string transacaoid, string origemid, bool estorno = false)
        {
            // Loads the transaction through Entity Framework and throws for an unknown id. Without
            // MovimentaPC it returns without queuing; otherwise the job is created with enqueue
            // false.
            var transacao =
                ModelContext.Transacoes
                    .FirstOrDefault(t => t.Id == transacaoid) ??
                throw new Exception("Tipo de transação de origem desconhecida: " + transacaoid);

            if (!transacao.MovimentaPC) return;

            HandleTransacaoPC(transacao, origemid, estorno);
        }

        /// <summary>
        /// Handle lançamentos de automaticos de apontamentos no periodo de conciliação (etão em AFT)
        /// </summary>
        public void HandleTransacaoPC(Transacao transacao, string origemid, bool estorno, bool enqueue = false)
        {
            // Parameters and Args pair up as PerformContext with null and long with [sis18id],
            // then the transaction id, origin and origin id as strings and estorno as a bool.
            // Estorno is written unquoted as true or false, unlike the quoted flags of the other
            // jobs.
            var parametros = new[] { "Hangfire.Server.PerformContext, Hangfire.Core", typeof(long).FullName, typeof(string).FullName,
                typeof(string).FullName, typeof(string).FullName, typeof(bool).FullName};

            //Monta os parametros
            var args = "[null, [sis18id], " +
                        $"'{transacao.Id}', " +
                        $"'{transacao.Origem}', " +
                        $"'{origemid}', " +
                        $"{(estorno ? "true" : "false")}" +
                        "]";

            // This is the only job here whose Enqueue comes from the caller. The company comes
            // from GetEmpresaByOrigem and may be null for an origin that method has no case for.
            var jobData = new FenteDex.Library.DataObjects.JobData
            {
                Args = args,
                EmpresaId = GetEmpresaByOrigem(transacao, origemid),
                Enqueue = enqueue,
                InvocationData = new InvocationData
                {
                    Parameters = parametros,
                    Method = "MovimentaPC",
                    Type = "FenteDex.Controllers.HangFireServices, " + "FenteDex.Controllers",
                },
                OrigemId = origemid,
                Tipo = "JOB-FIN14",
                Transacao = transacao.Id,
            };

            ModelContext.Hangfire_CreateJob(jobData);
        }

        /// <summary>
        /// Detaches current-account movements from the invoice numbered by the given title. Every
        /// fin09 row whose fin09_fatura equals that title's fin03_numero gets its compensation date
        /// and invoice cleared, and an unknown title id matches nothing.
        /// </summary>
        public void LiberaFaturas(string tituloid)
        {
            var script = "UPDATE fin09_movimentacoescc " + "SET fin09_dataCompensacao = NULL, fin09_fatura = NULL WHERE fin09_fatura IN " + "(SELECT ft.fin03_numero FROM fin03_titulos ft WHERE ft.fin03_id = @tituloid)";

            ExecuteSqlCommand(script, CommandType.Text, new DynamicParameters(new { tituloid }));
        }

        /// <summary>
        /// Upserts each parameter row through the inherited AddOrUpdate, one per document type and
        /// transaction. An empty list returns true, and any exception is logged and rethrown with
        /// throw;, which keeps the original stack trace.
        /// </summary>
        public bool SetParametrosFinanceirosTransacao(List<REL08_AUX10XENT01XSIS06> listaParametros, string empresaId)
        {
            try
            {
                foreach (var parametros in listaParametros)
                {
                    //addOrUpdate tratando configurçoes individualmente pelo documento/transacao
                    AddOrUpdate(parametros);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
        }

        #endregion
    }
}
