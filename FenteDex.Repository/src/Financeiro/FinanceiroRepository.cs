/*
 * Records and reverses the financial side of business transactions in the title (fin03), entry
 * (fin04), link (rel17), account movement (fin09) and document info (fin10) tables. It mixes raw
 * SQL, run through the base class query helpers, with Entity Framework adds on the shared
 * ModelContext. MovimentaFinanceiro turns a TrsFinanceiroInfo into document info, titles, account
 * movements and change movements, and for qualifying titles into boleto remittances through
 * GerarDadosBoleto and GerarRemessaBoletos. CompensacaoFinanceira posts movements for a CMP entry.
 * EstornaTituloLancamento undoes an entry by calling EstornaFinanceiro per negotiation, flagging
 * the entry and letting UpdateSaldoTitulo recompute title balances. Raw SQL runs at once, while
 * some methods only stage tracked changes and leave SaveChanges to the caller.
 */
using System;

using FenteDex.Library.Extensions;
using System.Linq;
using System.Collections.Generic;
using FenteDex.EFModel;
using System.Data.SqlClient;
using Dapper;
using System.Data;
using System.Data.Entity;
using FenteDex.BaseModels.Entidades;
using FenteDex.Helpers.Boleto.Servicos;
using FenteDex.BaseModels.Sistema;

using FenteDex.BaseModels.Financeiro;
using System.Data.Entity.Infrastructure;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.Repository.Auxiliares;
using FenteDex.Repository.Sistema;
using FenteDex.BaseModels.Relacionamentos;
using Hangfire;

namespace FenteDex.Repository.Financeiro
{
    /// <summary>
    /// Builds on RepositoryCommom for ModelContext, UserId, RootId, Logger and the Query,
    /// QueryFirstOrDefault, JsonQuery and ExecuteSqlCommand helpers used throughout.
    /// </summary>
    public class FinanceiroRepository : RepositoryCommom
    {
        /// <summary>
        /// Created without a model context and used only by MovimentaFinanceiro to resolve a
        /// payment's document definition, whose GeraTituloFinanceiro and MovimentaContaCorrente
        /// flags decide which records are written.
        /// </summary>
        private AuxiliaresRepository _auxRepos;

        /// <summary>
        /// Receives the constructor argument exactly as given, including null. It supplies
        /// transaction parameters in MovimentaFinanceiro and releases invoices when
        /// EstornaFinanceiro deletes a title.
        /// </summary>
        private TransacoesRepository _transRepos;

        /// <summary>
        /// Both helper repositories are owned by this instance and are created here, so every
        /// FinanceiroRepository carries its own pair.
        /// </summary>
        public FinanceiroRepository(ModelDb modelcontext = null) : base(modelcontext)
        {
            _auxRepos = new AuxiliaresRepository();
            _transRepos = new TransacoesRepository(modelcontext);
        }

        /// <summary>
        /// Disposes the base resources first and then the two helper repositories created in the
        /// constructor; the instance must not be used after this.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            _auxRepos.Dispose();
            _transRepos.Dispose();
        }


        /// <summary>
        /// Looks up the fin07_controleid stored on the link row between an entity and a type. The
        /// entity Guid is written into the SQL text, while tipoid travels as a parameter. It
        /// returns null when no row matches and the first row when several do.
        /// </summary>
        public int? GetContaCorrenteIdEntidade(Guid entidade, string tipoid)
        {
            string sql = "SELECT re.fin07_controleid FROM rel01_ent01xtip01 re WHERE " +
                         $"re.ent01_id = '{entidade}' " +
                         "AND re.tip01_id = @tipoid";

            // The int? target lets a missing row or a NULL column both come back as null instead
            // of zero.
            return QueryFirstOrDefault<int?>(sql, new { tipoid });
        }

        /// <summary>
        /// Loads one document info row and maps each column to the FinanceiroDocumentoInfo property
        /// of the same alias. A null id returns null without querying, and an id with no row also
        /// yields null. MovimentaFinanceiro relies on this when a payment arrives with only
        /// DocumentoFinanceiroInfoId.
        /// </summary>
        public FinanceiroDocumentoInfo GetDocumentoFinanceiroInfo(long? id)
        {
            if (id == null)
            {
                return null;
            }
            string sql = "SELECT fd.fin10_id Id , fd.fin10_agencia Agencia , fd.fin10_assinaturadigital AssinaturaDigital, " +
                         "fd.fin10_autorizacao Autorizacao , fd.fin10_banco BancoId , fd.fin08_id CartaoId , fd.fin05_id CaixaId , " +
                         "fd.fin07_id ContaCorrenteId , fd.fin10_conta ContaCorrenteCodigo , fd.fin10_datacancelamento DataCancelamento , " +
                         "fd.fin10_dataconciliacao DataConciliacao , fd.fin10_datahoraservidor DataHoraServidor , fd.fin10_datavencimento DataVencimento , " +
                         "fd.aux10_id DocumentoFinanceiroId , fd.ent01_id EntidadeId , fd.fin10_historico Historico , fd.fin10_nsu NSU , " +
                         "fd.fin10_nsucancelamento NSUCancelamento , fd.fin10_numero Numero , fd.fin10_numeroparcela NumeroParcela , fd.fin10_comprovante Comprovante , " +
                         "fd.fin10_tefcontrole TEFControle , fd.fin10_tipo Tipo , fd.seg02_usuarioconciliacaoid UsuarioConciliacaoId , fd.aux13_id RedeTefId " +
                         "FROM fin10_documentofinanceiroinfo fd WHERE " + $"fin10_id = {id};";

            // No parameters are passed because the id is already part of the SQL text.
            return QueryFirstOrDefault<FinanceiroDocumentoInfo>(sql);
        }

        /// <summary>
        /// Delegates cleanup of the document info table to the stored procedure dbo.sp_cleanfin10.
        /// It passes a batch size of 5000 and MaxIterations 0, and leaves the meaning of both to
        /// that procedure.
        /// </summary>
        public void CleanFin10()
        {
            int batchSize = 5000;
            var sql = $"EXEC dbo.sp_cleanfin10 @BatchSize = {batchSize}, @MaxIterations = 0;";

            // Runs as plain text, so the procedure name and its arguments are parsed from the
            // string built above.
            ExecuteSqlCommand(sql, CommandType.Text);
        }
        /// <summary>
        /// Perform the financial compensation for a transaction using its financial information and a lead entry.
        /// </summary>
        /// <param name="transacaoid">The transaction identifier used as the compensation origin.</param>
        /// <param name="lancamento">The title financial entry containing negotiation, account, payment and metadata used to build the compensation movement.</param>
        public void CompensacaoFinanceira(string transacaoid, TituloFinanceiroLancamento lancamento)
        {
            // 🔐 REGRA CRÍTICA: BNG não gera movimento
            // Verifica se é BNG e se todas as negociações são DH (não geram movimento)
            if (lancamento.Acao == "BNG" && 
                !lancamento.Negociacao.Where(p => p.DocumentoFinanceiroId != "DH").Any())
            {
                // BNG com apenas DH não gera movimento de caixa - sai sem processar
                return;
            }

            // An entry with action BNG whose negotiations are all DH has already returned. So has
            // one with no negotiations at all, because an empty list also passes that test.
            // transacaoid is only checked for existence here and later picks the grouped history
            // text; the movements themselves carry lancamento.TransacaoId as their Origem.
            if (ModelContext.Transacoes.FirstOrDefault(t => t.Id == transacaoid) == null)
            {
                throw new Exception($"Tipo de transação de origem desconhecida: {transacaoid}");
            }

            // Only entries of type CMP may be compensated; anything else stops the method before
            // any SQL or context change.
            if (lancamento.TipoLancamentoFinanceiroId != "CMP")
            {
                throw new Exception($"Tentativa de compensação financeira com tipo de lançamento inválido! ({lancamento.TipoLancamentoFinanceiroId})");
            }

            // Busca os dados para agrupar
            string sql = "SELECT fd.fin07_id ContaCorrenteId, fd.fin10_autorizacao Autorizacao, fd.fin10_numero Numero, fd.fin10_nsu NSU, " +
                        "UPPER(fd.fin10_cartaonome) CartaoNome, ft.aux10_id DocumentoFinanceiroId, fd.fin10_id DocumentoFinanceiroInfoId, " +
                        "ft.fin03_tipooperacao TipoTitulo, ft.fin03_id TituloId, ft.fin03_numero TituloNumero, " +
                        "SUM(rf.rel17_valor) Valor, ft.fin03_valorliquido ValorLiquido " +
                        "FROM rel17_fin03xfin04 rf " +
                        "INNER JOIN fin03_titulos ft ON rf.fin03_id = ft.fin03_id " +
                        "INNER JOIN fin10_documentofinanceiroinfo fd ON fd.fin10_id = ft.fin10_id " +
                        "LEFT JOIN fin08_cartoes ct ON ct.fin08_id = fd.fin08_id " +
                        $"WHERE rf.fin04_id = {lancamento.Id} " +
                        "GROUP BY fd.fin07_id, ft.aux10_id ,fd.fin10_id, fd.fin10_autorizacao, fd.fin10_numero, fd.fin10_nsu, ft.fin03_id, ft.fin03_numero, fd.fin10_cartaonome, ft.fin03_valorliquido, ft.fin03_tipooperacao";

        // Returns one row per linked title and document-info combination for this entry, with the
        // linked amounts summed into Valor. Each movement in the per-title branch takes the
        // title's own ValorLiquido as its amount.
        var procOrigem = Query<(int ContaCorrenteId,
                                  string Autorizacao,
                                  string Numero,
                                  string NSU,
                                  string CartaoNome,
                                  string DocumentoFinanceiroId,
                                  long DocumentoFinanceiroInfoId,
            (string TipoTitulo,
             int TituloId,
             string TituloNumero,
            decimal Valor,
            decimal ValorLiquido) Titulo)>(sql);


        // Pré-carrega os dados reutilizados várias vezes para evitar múltiplas ida-e-volta ao banco.
        var parametroEmpresa = ModelContext.ParametrosEmpresas.FirstOrDefault(e => e.EmpresaId == lancamento.EmpresaId)
                               ?? throw new Exception("Parâmetros da empresa ativa não localizados!");

        // On an empty result, FirstOrDefault yields a default tuple whose DocumentoFinanceiroId is
        // null, so the exception is thrown. Only the first row's document type decides the branch
        // and history format used for all rows.
        var docFin = procOrigem.FirstOrDefault().DocumentoFinanceiroId
                     ?? throw new Exception("Documento financeiro não localizado!");

        // TEF is folded into CT only for choosing the branch and building the history text; each
        // movement still records its row's own DocumentoFinanceiroId.
        if (docFin == "TEF")
        {
            docFin = "CT";
        }

        // Shared across loop iterations but reset at the top of each one, so every movement's
        // history describes only its own title.
        string complemento = string.Empty;

        // Separado por bandeira (caso seja um pagamento de cartão) - Config empresa
        if (((docFin == "CT") && (parametroEmpresa.NaoAgruparValoresQuitacaoCartao)) || (docFin != "CT"))
        {
            // Taken when the first row's document, after the TEF mapping, is not CT, or when the
            // company flag NaoAgruparValoresQuitacaoCartao asks for card payments to stay
            // separate. Otherwise the else branch emits one movement per card group.
            foreach (var p in procOrigem)
            {
                complemento = "COMP. TÍTULO: ";

                // A title of type REC produces an incoming movement E; every other type produces
                // S.
                var tipoTituloMovimento = p.Titulo.TipoTitulo == "REC" ? "E" : "S";
                // CHQ movements start as BLQ and all others as CMP. A row whose
                // DocumentoFinanceiroInfoId is 0 skips the account rewrite below. That rewrite
                // runs as immediate SQL, while the movement is only staged in the context.
                var situacaoLancamentoMovimento = p.DocumentoFinanceiroId == "CHQ" ? "BLQ" : "CMP";

                // Atualiza o caixa no documento
                if (p.DocumentoFinanceiroInfoId != 0)
                {
                    // Rewrites the document account so it matches the movement account: the entry
                    // account for a cheque when it is non-zero, otherwise the account already on the document.
                    ExecuteSqlCommand(
                        "UPDATE fin10_documentofinanceiroinfo SET " + $"fin07_id = {(p.DocumentoFinanceiroId == "CHQ" && lancamento.ContaId != 0 ? lancamento.ContaId : p.ContaCorrenteId)} " +
                        "WHERE " + $"fin10_id = {p.DocumentoFinanceiroInfoId}"
                        );
                }

                // Monta o complemento
                if (docFin == "CT")
                {
                    // Empty authorization or NSU values are left out. Example: CartaoNome ABC,
                    // Autorizacao 77 and an empty NSU give "COMP. TÍTULO: Cartão: ABC  | Aut.:
                    // 77", with a double space from the trailing space plus the separator.
                    complemento += $"Cartão: {p.CartaoNome} " + (!string.IsNullOrEmpty(p.Autorizacao) ? $" | Aut.: {p.Autorizacao}" : "") +
                                   (!string.IsNullOrEmpty(p.NSU) ? $" | NSU.: {p.NSU}" : "");
                }
                else
                {
                    // Uses the same account choice as the document update and the movement, so the
                    // history matches the stored account. Example: title 10, number N1, account 3
                    // and a non-CHQ document give "COMP. TÍTULO: Id: 10 | Nº: N1 | CC Id: 3 ".
                    complemento +=
                        $"Id: {p.Titulo.TituloId} | " + $"Nº: {p.Titulo.TituloNumero} | " + $"CC Id: {(p.DocumentoFinanceiroId == "CHQ" && lancamento.ContaId != 0 ? lancamento.ContaId : p.ContaCorrenteId)} ";

                    // Documenta os cheques        
                    if ((p.DocumentoFinanceiroId == "CHQ") && (!string.IsNullOrEmpty(p.Numero)))
                    {
                        // Appended only for CHQ rows that have a number; other documents end the
                        // history at the account id.
                        complemento += $" | CHQ Nº {p.Numero} ";
                    }
                }

                // Gera a movimentação
                var movimento = new MovimentacaoCC
                {
                    ContaCorrenteId = (p.DocumentoFinanceiroId == "CHQ" && lancamento.ContaId != 0 ? lancamento.ContaId : p.ContaCorrenteId),
                    Data = lancamento.DataMovimento == DateTime.MinValue ? lancamento.DataPagamento.Value : lancamento.DataMovimento,
                    DataCompensacao = lancamento.DataPagamento,
                    DocumentoFinanceiroId = p.DocumentoFinanceiroId,
                    EmpresaId = lancamento.EmpresaId,
                    Historico = complemento,
                    Origem = lancamento.TransacaoId,
                    OrigemId = (p.DocumentoFinanceiroId == "CHQ" ? $"{lancamento.Id}-{p.Titulo.TituloId}" : (lancamento.Id.ToString())),
                    Situacao = situacaoLancamentoMovimento,
                    Tipo = tipoTituloMovimento,
                    Valor = p.Titulo.ValorLiquido
                };

                // Only staged in the context; the caller must SaveChanges. When DataMovimento is
                // DateTime.MinValue, DataPagamento must have a value, because .Value on an empty
                // nullable throws. CHQ rows get OrigemId "{entry}-{title}", for example entry 55
                // and title 9 give "55-9". EstornaFinanceiro finds these through its LIKE origemid
                // + '-%' match when reversing by entry id.
                ModelContext.MovimentacoesCCs.Add(movimento);
            }
        }
            else // Agrupado tudo em um só movimento (caso seja um pagamento de cartão) - Padrão
            {
                // Collapses the entry's titles into one row per card, account, document type, card
                // name, title payment date and title type, summing linked and net values. Example:
                // two titles on the same card, account and date with net values 50 and 30 become
                // one row with ValorLiquido 80.
                sql = "SELECT fd.fin08_id CartaoId, fd.fin07_id ContaCorrenteId, UPPER (fd.fin10_cartaonome) CartaoNome, ft.aux10_id DocumentoFinanceiroId, " +
                     "ft.fin03_datapagamento DataPagamento, ft.fin03_tipooperacao TipoTitulo, SUM (rf.rel17_valor) Valor, SUM(ft.fin03_valorliquido)  ValorLiquido " +
                     "FROM rel17_fin03xfin04 rf " +
                     "INNER JOIN fin03_titulos ft ON rf.fin03_id = ft.fin03_id " +
                     "INNER JOIN fin10_documentofinanceiroinfo fd ON fd.fin10_id = ft.fin10_id " +
                     "LEFT JOIN fin08_cartoes ct ON ct.fin08_id = fd.fin08_id " +
                     $"WHERE rf.fin04_id = {lancamento.Id} " +
                     "GROUP BY fd.fin08_id, fd.fin07_id, ft.aux10_id, fd.fin10_cartaonome, ft.fin03_datapagamento, ft.fin03_tipooperacao";

                // Each tuple element is filled by position from the SELECT list, so the column
                // order above must match this declaration.
                var cartoesGroup = Query<(int CartaoId,
                                              int ContaCorrenteId,
                                              string CartaoNome,
                                              string DocumentoFinanceiroId,
                                              DateTime DataPagamento,
                                              string TipoTitulo,
                                              decimal Valor, decimal ValorLiquido)>(sql);

                ////////Fazer um loop por cada conta corrente envolvida
                foreach (var p in cartoesGroup)
                {
                    // Same REC-to-E and otherwise-S rule as the per-title branch.
                    var tipoTituloMovimento = p.TipoTitulo == "REC" ? "E" : "S";
                    // Only the history text depends on transacaoid; a CON-CAT call is labelled as
                    // card reconciliation and any other call as title compensation.
                    complemento = transacaoid != "CON-CAT" ? 
                        $"COMP. TÍTULO | Cartão: {p.CartaoNome} " : 
                        $"CONCILIAÇÃO CARTAO | Cartão: {p.CartaoNome}";

                    // Gera a movimentação
                    var movimento = new MovimentacaoCC
                    {
                        ContaCorrenteId = (p.DocumentoFinanceiroId == "CHQ" ? lancamento.ContaId : p.ContaCorrenteId),
                        Data = p.DataPagamento == DateTime.MinValue ? lancamento.DataPagamento.Value : p.DataPagamento,
                        DataCompensacao = p.DataPagamento == DateTime.MinValue ? lancamento.DataPagamento.Value : p.DataPagamento,
                        DocumentoFinanceiroId = p.DocumentoFinanceiroId,
                        EmpresaId = lancamento.EmpresaId,
                        Historico = complemento,
                        Origem = lancamento.TransacaoId,
                        OrigemId = $"{lancamento.Id}/{p.CartaoId}",
                        Situacao = "CMP",
                        Tipo = tipoTituloMovimento,
                        Valor = p.ValorLiquido
                    };

                    // Staged only, without saving. OrigemId takes the form "{entry}/{card}", for
                    // example "55/4", which EstornaFinanceiro matches with LIKE origemid + '/%'. A
                    // grouped payment date of DateTime.MinValue falls back to the entry's
                    // DataPagamento for both dates. CHQ rows take lancamento.ContaId here without
                    // the non-zero check used in the per-title branch.
                    ModelContext.MovimentacoesCCs.Add(movimento);
                }
            }

    }

        /// <summary>
        /// Reverses what was posted for a transaction and origin. If a title exists for exactly
        /// that pair, it is deleted together with its links and entries, and its invoices are
        /// released. Then every matching active movement is marked ETO and mirrored by an opposite
        /// MCC-ETO movement. The new movements are only staged; the caller must SaveChanges.
        /// </summary>
        public void EstornaFinanceiro(string transacaoid, string origemid, bool reprocessar = false)
        {
            // Busca o título
            var sql = "SELECT ft.fin03_id, ft.fin03_datapagamento, ft.fin03_situacao, ft.fin10_id FROM fin03_titulos ft WHERE " +
                "ft.sis06_id = @transacaoid " +
                "AND ft.fin03_origemid = @origemid";

            // With no matching title, every tuple element is null, so the deletion block is
            // skipped and only movements are reversed.
            var (IdTitulo, DataPagamento, Situacao, DocumentoFinanceiroId) = QueryFirstOrDefault<(long?, DateTime?, string, long?)>(sql, new { transacaoid, origemid });

            // Caso seja uma origem interna (ex. REC para CON), apaga os títulos
            if (IdTitulo != null)
            {
                // Valida os estornos
                if (Situacao == "Q")
                {
                    // A title in situation Q stops the whole reversal before any row is changed.
                    throw new Exception(
                        "O(s) títulos relacionado(s) ao documento já estão quitados! Deve-se primeiro estornar a quitação do(s) título(s)."
                        );
                }

                // Counts links of this title whose entries are not yet flagged as reversed
                // (fin04_estornado = 0).
                sql = "SELECT COUNT(rf.fin03_id) FROM rel17_fin03xfin04 rf INNER JOIN fin04_tituloslancamentos ft ON ft.fin04_id = rf.fin04_id WHERE " +
                     $"rf.fin03_id = {IdTitulo} " +
                     "AND ft.fin04_estornado = 0;";

                // QueryFirstOrDefault<int> returns 0 when the query yields nothing, which lets the
                // deletion proceed.
                var lancamentosAtivos = QueryFirstOrDefault<int>(sql);

                // Any active entry blocks the deletion, so the entries deleted below are all
                // already reversed.
                if (lancamentosAtivos > 0)
                {
                    throw new Exception(
                        $"Existe(m) {lancamentosAtivos} lançamento(s) para o(s) títulos relacionado(s) ao documento! " +
                        "Deve-se primeiro estornar o(s) lançamento(s)."
                    );
                }

                // Busca os lançamentos que existem (e podem existir mais de um)
                var lancamentos = Query<long?>(
                    $"SELECT rf.fin04_id FROM rel17_fin03xfin04 rf WHERE rf.fin03_id = {IdTitulo}"
                );

                // Skipped when the title has no links, so no empty IN () list reaches SQL.
                // Example: entries 12 and 15 give "IN (12,15)". Deleting by fin04_id removes every
                // link of those entries, including links to other titles.
                if (lancamentos.Any())
                {
                    // Primeiro para a movimentação no caixa e depois o financeiro
                    ExecuteSqlCommand(
                        "DELETE FROM rel17_fin03xfin04 WHERE fin04_id IN (" + String.Join(",", lancamentos) + ")",
                        CommandType.Text
                    );

                    // Entries are deleted only after their link rows. The title itself is removed
                    // last, after _transRepos.LiberaFaturas receives its id as text.
                    ExecuteSqlCommand(
                        "DELETE FROM fin04_tituloslancamentos WHERE fin04_id IN (" + String.Join(",", lancamentos) + ")",
                        CommandType.Text
                    );
                }

                // libera o faturamento 
                _transRepos.LiberaFaturas(IdTitulo.ToString());

                // Apaga o título
                ExecuteSqlCommand(
                    $"DELETE FROM fin03_titulos WHERE fin03_id = {IdTitulo}",
                    CommandType.Text
                );
            }


            // Stays empty unless one of the two queries below returns rows, in which case the
            // reversal loop is skipped.
            List<MovimentacaoCC> movimentos = new List<MovimentacaoCC>();

            // Monta o comando
            if (origemid.All(char.IsDigit))
            {
                // A numeric origemid matches the exact value plus the "-" and "/" suffixed forms
                // written by CompensacaoFinanceira. Example: "55" finds "55", "55-9" and "55/4"
                // but not "550". Movements already marked ETO or removed from cash are excluded.
                // An empty origemid also lands here, because All on an empty string is true.
                var sqlMovimentacao = MovimentacaoCC.GetSqlQuery(false);
                sqlMovimentacao += "WHERE fm.sis06_id = @transacaoid AND (fm.fin09_origemid = @origemid OR fm.fin09_origemid LIKE @origemid + '-%' OR fm.fin09_origemid LIKE @origemid + '/%') AND fm.fin09_situacao <> 'ETO' AND fm.fin09_removidocaixa = 0 ";
                movimentos = Query<MovimentacaoCC>(sqlMovimentacao, new { transacaoid, origemid }).ToList();
            }
            else
            {
                // Non-numeric values such as "55-9" or "12,15" are split on commas and expanded by
                // Dapper into the IN list. The parts are not trimmed, so "12, 15" looks for " 15".
                var sqlMovimentacao = MovimentacaoCC.GetSqlQuery(false);
                sqlMovimentacao += "WHERE fm.sis06_id = @transacaoid AND fm.fin09_origemid IN @origens AND fm.fin09_situacao <> 'ETO' AND fm.fin09_removidocaixa = 0 ";
                movimentos = Query<MovimentacaoCC>(sqlMovimentacao, new { transacaoid, origens = origemid.Split(",") }).ToList();
            }

            // The reversal date comes from the title's payment date, then from the first matching
            // entry among the numeric parts of origemid, and finally from the current time.
            DateTime dataPagamento = DataPagamento ?? DateTime.Now;
            if (DataPagamento == null)
            {
                string sqlPagamento =
                    "SELECT  lac.fin04_datapagamento FROM dbo.fin04_tituloslancamentos lac WHERE lac.fin04_id IN @lancamentosPagamento ";

                // Example: "12, 15" yields [12, 15] after trimming. "55-9" yields no ids, so no
                // entry date is found and DateTime.Now is used.
                var lancamentosPagamento = origemid.Split(',')
                    .Select(o => o.Trim())
                    .Where(o => long.TryParse(o, out _))
                    .Select(long.Parse)
                    .ToList();

                DataPagamento = this.QueryFirstOrDefault<DateTime?>(sqlPagamento, new { lancamentosPagamento });
                dataPagamento = DataPagamento ?? DateTime.Now;
            }

            // Se tiver movimentações estorna
            if (movimentos.Any())
            {
                using (var contasrepos = new ContasCorrentesRepository(ModelContext))
                {
                    // Each movement is handled in turn, and its SQL updates run immediately. An
                    // exception in a later iteration leaves the updates of earlier iterations in
                    // place.
                    foreach (var movimento in movimentos)
                    {
                        // Se já estiver estornado ignora o movimento
                        if (movimento.Situacao == "ETO")
                        {
                            continue;
                        }

                        // Pode estornar ?
                        sql =
                            $"SELECT fm.fin09_id FROM dbo.fin09_movimentacoescc fm WHERE " +
                            $"fm.fin09_origemid = '{movimento.Id}' " +
                            "AND fm.aux10_id = 'CCR' AND fm.fin09_situacao = 'CMP';";

                        // A CCR movement in situation CMP whose origin id is this movement's id
                        // blocks the reversal.
                        if (QueryFirstOrDefault<int?>(sql).HasValue)
                        {
                            throw new Exception(
                                $"Não é possível estornar o lançamento, existem créditos associados a ele que já foram UTILIZADOS!"
                            );
                        }

                        // Atualiza o movimento
                        ExecuteSqlCommand(
                            "UPDATE fin09_movimentacoescc SET fin09_situacao = 'ETO'" +
                            $", seg02_usuarioestornoid = '{UserId}' " +
                            "WHERE " + $"fin09_id = {movimento.Id}", CommandType.Text
                        );

                        // Estorna o crédito associado
                        sql =
                            "SELECT fm.fin09_id FROM dbo.fin09_movimentacoescc fm WHERE fm.fin25_id = ( SELECT " +
                            $"dbo.FN_GetOrigemPart(fm2.fin09_origemid, 1) FROM dbo.fin09_movimentacoescc fm2 WHERE " +
                            $"fm2.fin09_id = {movimento.Id});";

                        // Resolves the fin25_id matching what dbo.FN_GetOrigemPart returns as part
                        // 1 of this movement's origin, and reads the fin09_id of that movement.
                        // When nothing matches, QueryFirstOrDefault<long> returns 0.
                        var origemId = QueryFirstOrDefault<long>(sql);

                        // Marks the CCR movements whose origin equals the id found above as ETO;
                        // when that lookup returned 0, origin '0' is targeted. The staged reversal
                        // then copies the original account, document, value and company, flips S
                        // to E and E to S, and records the original id as OrigemId under origin
                        // MCC-ETO.
                        ExecuteSqlCommand(
                            "UPDATE fin09_movimentacoescc SET fin09_situacao = 'ETO'" +
                            $", seg02_usuarioestornoid = '{UserId}' " +
                            $"WHERE fin09_origemid = '{origemId}' " +
                            "AND aux10_id = 'CCR'", CommandType.Text
                        );

                        // Realiza o estorno do lançamento original
                        ModelContext.MovimentacoesCCs.Add(
                            new MovimentacaoCC
                            {
                                CaixaId = movimento.CaixaId,
                                ContaCorrenteId = movimento.ContaCorrenteId,
                                Data = dataPagamento, // Passa a data do estorno como sendo da movimentação
                                DocumentoFinanceiroId = movimento.DocumentoFinanceiroId,
                                DocumentoFinanceiroInfoId = movimento.DocumentoFinanceiroInfoId,
                                EmpresaId = movimento.EmpresaId,
                                Historico = "ESTORNO DE MOVIMENTO " + (reprocessar ? "POR REPROCESSAMENTO" : "") + $":\nORIGEM: {movimento.Historico}",
                                Origem = "MCC-ETO",
                                OrigemId = movimento.Id.ToString(),
                                Situacao = "CMP",
                                Tipo = movimento.Tipo == "S" ? "E" : "S",
                                UsuarioEstornoId = UserId,
                                Valor = movimento.Valor
                            }
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Reverses one entry in order: the movements of every negotiation, then the entry flag,
        /// then the title balances. UpdateSaldoTitulo must follow the flag update, because it only
        /// counts entries with fin04_estornado = 0. The reversal time written to the entry is the
        /// local clock formatted as yyyy-MM-dd HH:mm:ss.
        /// </summary>
        public void EstornaTituloLancamento(long lancamentoid, bool reprocessar = false)
        {
            var sql = TituloFinanceiroLancamento.GetSqlQuery(false) + 
                "WHERE " + 
                $"ftl.fin04_id = {lancamentoid} " +
                "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER";

            // FOR JSON PATH with WITHOUT_ARRAY_WRAPPER returns a single object, so the nested
            // Negociacao collection deserializes in one query.
            var lancamento = JsonQuery<TituloFinanceiroLancamento>(sql);

            // An unknown entry id leaves everything unchanged, including title balances.
            if (lancamento == null)
            {
                return;
            }

            // Atualiza o lançamento e a movimentação financeira e prepara a carteira para estorno
            if(lancamento != null && lancamento.Negociacao != null)
            {
                // A negotiation with Id 0 reverses origin "55" for entry 55 through
                // EstornaFinanceiro's numeric prefix match. Otherwise "55-9" is used, which goes
                // through the comma-split exact match.
                foreach(var negociacao in lancamento.Negociacao)
                {
                    // Monta o Caixa/CC id
                    var origemid = negociacao.Id == 0 ? $"{negociacao.LancamentoId}" : $"{negociacao.LancamentoId}-{negociacao.Id}";

                    // Estorna a movimentação financeira
                    this.EstornaFinanceiro(
                        lancamento.TransacaoId,
                        origemid,
                        reprocessar
                    );

                }
            }

            // Estorna o lançamento
            ExecuteSqlCommand(
                "UPDATE fin04_tituloslancamentos SET fin04_estornado = 1, " +
                $"seg02_estornoid = '{UserId}', " +
                $"fin04_dataestorno = '{DateTime.Now:yyyy-MM-dd HH:mm:ss}' " +
                "WHERE " + $"fin04_id = {lancamentoid}", CommandType.Text
                );

            // Atualiza os saldos dos títulos indicados na carteira
            UpdateSaldoTitulo(lancamentoid, null, true);
        }

        /// <summary>
        /// Gera os dados do boleto para uma determinada conta corrente e entidade para posterior processamento (caso exista alguma configuração)
        /// </summary>
        /// <param name="tituloFi"></param>
        public void GerarDadosBoleto(ref TituloFinanceiro tituloFi)
        {
            // Busca as informações da conta corrente associada
            if (tituloFi.DocumentoFinanceiroInfo.ContaCorrenteId != null)
            {
                // Account boleto data is only loaded when the document info names an account; this
                // repository is created without the shared model context.
                using (var ccr = new ContasCorrentesRepository())
                {
                    tituloFi.BoletoConta = ccr.BoletoInfo(tituloFi.DocumentoFinanceiroInfo.ContaCorrenteId.Value);
                }
            }

            // Busca as informações da empresa
            var empresa = tituloFi.EmpresaId;
            // The beneficiary is always loaded from the title's company, whatever the other
            // lookups return.
            using (var empresaRepository = new Entidades.EmpresaRepository())
            {
                tituloFi.BoletoBeneficiario = empresaRepository.GetEntidadeSimplificada(tituloFi.EmpresaId);
            }

            // Busca as informações do cliente
            var cliente = tituloFi.EntidadeId ?? tituloFi.Nominal.EntidadeId;
            // The payer comes from EntidadeId, falling back to Nominal.EntidadeId, so Nominal must
            // be set whenever EntidadeId is null. With neither, BoletoPagador stays unset and
            // MovimentaFinanceiro leaves the title out of the remittance.
            if (cliente != null)
            {
                using (Entidades.ClientesRepository repos = new Entidades.ClientesRepository())
                {
                    tituloFi.BoletoPagador = repos.GetEntidadeSimplificada(cliente.Value);
                }
            }
        }

        /// <summary>
        /// Gera as remessas e realiza todo o processo de geração de título de crédito (REC)
        /// </summary>
        public void GerarRemessaBoletos(List<TituloFinanceiro> boletosGerar)
        {
            // An empty list is rejected; MovimentaFinanceiro only calls this after checking that
            // the list has items.
            if (boletosGerar.Count == 0)
            {
                throw new Exception("Não há remessa(s) de boleto(s) a ser(em) gerado(s)!");
            }

            // Monta as remessas e gera os arquivos
            var tituRepos = new TitulosService();

            // One remittance is produced per account id, sharing the model context so the account
            // update and the remittance are saved together.
            using (var cctrepo = new ContasCorrentesRepository(ModelContext))
            {
                // Para cada conta corrente inclui no próprio boleto
                foreach (var conta in boletosGerar.GroupBy(a => a.DocumentoFinanceiroInfo.ContaCorrenteId))
                {
                    // Rebuilds the group's titles as a list for GeraArquivo. A null account key
                    // would make conta.Key.Value throw at the account update below.
                    var titulos = boletosGerar.Where(a => a.DocumentoFinanceiroInfo.ContaCorrenteId == conta.Key).ToList();

                    // Gera a estrutura do arquivo (fixo)
                    var remessa = tituRepos.GeraArquivo(titulos);

                    // Atualiza as informações da conta (boleto processado)
                    cctrepo.UpdateBoletoInfo(conta.Key.Value, remessa.NumeroBoleto, remessa.Numero);

                    // Registra/atualiza o ultimo número das remessas
                    ModelContext.TituloFinanceiroRemessa.Add(remessa);
                    // Saved before the title update so that remessa.Id holds the stored key used
                    // in the raw SQL.
                    ModelContext.SaveChanges();

                    // Atualiza os títulos que estão no boleto para indicar que pertencem a essa remessa específica
                    var remessaIds = String.Join(",", titulos.Select(x => x.Id));

                    // Links the titles to the remittance through fin26_id. The titles were saved
                    // earlier in MovimentaFinanceiro, so their ids exist. Example: titles 3 and 7
                    // give "IN (3,7)".
                    ExecuteSqlCommand($"UPDATE fin03_titulos SET fin26_id = {remessa.Id} WHERE fin03_id IN ({remessaIds})", CommandType.Text);
                }
            }
        }


        /// <summary>
        /// Processa as movimentações financeiras de acordo com informações do processo específico (formato único)
        /// Trs: ProcessosMovimento.Financeiro.FinanceiroMovimentoProcess
        /// </summary>
        /// <param name="financeiroinfo"></param>
        public void MovimentaFinanceiro(TrsFinanceiroInfo financeiroinfo)
        {
            // Reused for several lookups inside the payment loop.
            String sql;

            // Para cada documento gera os títulos ou lançamentos relacionados
            List<TituloFinanceiro> boletosGerar = new List<TituloFinanceiro>();
            // Faturas and boleto remittances are handled inside this block. They run even for an
            // empty Pagamentos list, but not when Pagamentos is null.
            if (financeiroinfo.Pagamentos != null)
            {
                // Each payment may create a title, a movement, both or neither, depending on its
                // document definition. Duplicate checks on transaction and origin make a repeated
                // call skip records that already exist.
                foreach (var pagamento in financeiroinfo.Pagamentos)
                {
                    // Id de origem é tratado de forma diferente de acordo com a situação
                    // caso tenha o origemId o id de origem é considerado tal (caso não
                    // o id será o mesmo do fluxo (TrsFinanceiroInfo).
                    var origemid = pagamento.OrigemId ?? financeiroinfo.Id;

                    // Busca o documento financeiro
                    var docFin =
                        _auxRepos.GetDocumentoFinanceiro(pagamento.DocumentoFinanceiroId) ??
                            throw new Exception("Documento financeiro desconhecido associado ao movimento! - " +
                                                pagamento.DocumentoFinanceiroId
                            );

                    // Busca as informações do documento
                    if (pagamento.DocumentoFinanceiroInfo == null)
                    {
                        // Stays null when the payment has no DocumentoFinanceiroInfoId or no row
                        // matches it.
                        pagamento.DocumentoFinanceiroInfo = GetDocumentoFinanceiroInfo(pagamento.DocumentoFinanceiroInfoId);
                    }

                    // Gera/Atualiza o número associado   
                    if (pagamento.DocumentoFinanceiroInfo != null)
                    {
                        // The document number fills an empty payment number; otherwise the
                        // payment's number overwrites the document's. Example: document A1 and
                        // payment empty give payment A1; document A1 and payment B2 give document
                        // B2.
                        if ((!string.IsNullOrEmpty(pagamento.DocumentoFinanceiroInfo.Numero)) && (String.IsNullOrEmpty(pagamento.Numero)))
                        {
                            pagamento.Numero = pagamento.DocumentoFinanceiroInfo.Numero;
                        }
                        else
                        {
                            pagamento.DocumentoFinanceiroInfo.Numero = pagamento.Numero;
                        }

                        // Grava o registro do documento
                        if (pagamento.DocumentoFinanceiroInfo.Id == 0)
                        {
                            // New document info is saved immediately so its generated Id can be
                            // copied to the payment and used by the title and the movement.
                            ModelContext.FinanceiroDocumentosInfo.Add(pagamento.DocumentoFinanceiroInfo);
                            ModelContext.SaveChanges();
                        }

                        // Kept in sync even for existing documents, because the title and the
                        // movement below read this id.
                        pagamento.DocumentoFinanceiroInfoId = pagamento.DocumentoFinanceiroInfo.Id;
                    }

                    // Busca os parâmetros da transação
                    var paramTransacao =
                        _transRepos.GetTransacaoParametros(financeiroinfo.EmpresaId, pagamento.DocumentoFinanceiroId, financeiroinfo.TransacaoId) ??
                            throw new Exception(
                                $"Não foi possível encontrar os parâmetros para a transação na empresa atual.(Transação: {financeiroinfo.TransacaoId} - Documento Financeiro: {pagamento.DocumentoFinanceiroId})"
                            );

                    // Caso seja REC/DEB para algum documento
                    if (docFin.GeraTituloFinanceiro)
                    {
                        // Uses the same transaction and origin pair that EstornaFinanceiro reads,
                        // so a reversed and deleted title is created again on reprocessing.
                        sql = "SELECT ft.fin03_id FROM fin03_titulos ft WHERE ft.sis06_id = @TransacaoId AND ft.fin03_origemid = @origemid;";

                        // Só gera caso não exista. (controle de REPROCESSAMENTO)
                        var idTitulo = QueryFirstOrDefault<long?>(sql, new { financeiroinfo.TransacaoId, origemid });

                        if (idTitulo == null)
                        {
                            // Logs the current UserId before a title is created; the title falls
                            // back to RootId when UserId is null.
                            Logger.Info($"UserId: {UserId}");

                            // Defaults to the gross value; only CT payments with a card and a
                            // positive administrative rate are discounted.
                            var valorliquido = pagamento.Valor;
                            if (pagamento.DocumentoFinanceiroId == "CT")
                            {
                                int? cartaoId = pagamento.DocumentoFinanceiroInfo?.CartaoId;
        
                                // Verifica se o cartão existe e qual a taxa administrativa configurada
                                if (cartaoId != null)
                                {
                                    var sqlTaxa = "SELECT  ISNULL(ct.fin08_taxaadministrativa, 0) FROM  dbo.fin08_cartoes ct " +
                                                $"WHERE fin08_id = {pagamento.DocumentoFinanceiroInfo.CartaoId} ";

                                    {
                                        // ISNULL turns a missing rate on the card into 0, and the
                                        // ?? covers a card id with no row.
                                        var taxa = QueryFirstOrDefault<decimal?>(sqlTaxa);
                                        var taxaVal = taxa ?? 0;

                                        // CORREÇÃO EFD-01181: Aplicado desconto no Valor Líquido (considerando 2 casas decimais) 
                                        // caso o cartão possua taxa administrativa informada (Cadastro de Cartões).
                                        if (taxaVal > 0)
                                        {
                                            // Example: Valor 200 and a rate of 2.5 give 200 - 200
                                            // * 2.5 / 100 = 195.
                                            valorliquido = pagamento.Valor - pagamento.Valor * taxaVal / 100;
                                        }
                                    }
                                }
                            }

                            // Monta o título
                            if (financeiroinfo.TransacaoId == "REC-FAC")
                            {
                                // Changes the shared financeiroinfo.Historico, so the suffix also
                                // reaches later titles and movements of this call. It is appended
                                // once per REC-FAC title created.
                                financeiroinfo.Historico += " (CONSOLIDAÇÃO DE FACTORY)";
                            }

                            // A new title starts open in situation A, with its whole value as the
                            // remaining balance.
                            var titulo = new TituloFinanceiro
                            {
                                DataLancamento = financeiroinfo.DataHoraMovimento,
                                DataVencimento = (pagamento.DocumentoFinanceiroInfo?.DataVencimento ?? financeiroinfo.DataHoraMovimento),
                                DocumentoFinanceiroId = pagamento.DocumentoFinanceiroId,
                                EmpresaId = financeiroinfo.EmpresaId,
                                EntidadeId = pagamento.DocumentoFinanceiroInfo?.EntidadeId,
                                EntidadeNominalId = pagamento.DocumentoFinanceiroInfo?.EntidadeNominalId,
                                Historico = financeiroinfo.Historico,
                                Numero = pagamento.Numero,
                                Origem = financeiroinfo.TransacaoId,
                                OrigemId = origemid,
                                Situacao = "A",
                                TipoOperacao = paramTransacao.TipoTituloFinanceiro,
                                UsuarioId = UserId ?? RootId,
                                Valor = pagamento.Valor,
                                ValorSaldo = pagamento.Valor,
                                ValorLiquido = valorliquido
                            };

                            // Links the title to its document info when one exists.
                            if (pagamento.DocumentoFinanceiroInfo != null)
                            {
                                if (pagamento.DocumentoFinanceiroInfo.DataVencimento != null)
                                {
                                    titulo.DataVencimento =
                                        pagamento.DocumentoFinanceiroInfo.DataVencimento.Value;
                                }

                                titulo.DocumentoFinanceiroInfoId = pagamento.DocumentoFinanceiroInfo.Id;
                            }

                            // Gera o registro
                            ModelContext.TitulosFinanceiros.Add(titulo);
                            // Saved at once so the title has an Id before it can join a boleto
                            // remittance.
                            ModelContext.SaveChanges();

                            // Caso seja boleto atualiza e adiciona na lista para posterior geração da remessa
                            if ((pagamento?.DocumentoFinanceiroId == "BB"))
                            {
                                // Only BB titles of a REC transaction join the remittance, and
                                // only when account, beneficiary and payer data were all found;
                                // others are created without one.
                                if (paramTransacao?.TipoTituloFinanceiro == "REC")
                                {
                                    // Busca as informações do boleto
                                    GerarDadosBoleto(ref titulo);
                                    if (titulo.BoletoConta != null && titulo.BoletoBeneficiario != null && titulo.BoletoPagador != null)
                                    {
                                        boletosGerar.Add(titulo);
                                    }
                                }
                            }

                        }
                        else
                        {
                            // An existing title is only logged; the movement step below still runs
                            // for the same payment.
                            Logger.Info($"Título financeiro já gerado para a transação! (Trs: {financeiroinfo.TransacaoId} - Origem: {financeiroinfo.Origem})");
                        }
                    }

                    // Caso seja movimenta CC para algum documento
                    if (docFin.MovimentaContaCorrente)
                    {
                        // Não pode movimentar caso já tenha acontecido
                        // Busca pelo tipo da transação e o código de origem 
                        sql = "SELECT fm.fin09_id FROM fin09_movimentacoescc fm WHERE fm.sis06_id = @TransacaoId AND fm.fin09_origemid = @origemid AND fm.fin09_situacao <> 'ETO' AND fm.fin09_removidocaixa = 0 ;";

                        // Reversed (ETO) or removed movements do not count, so reprocessing after
                        // a reversal posts a new movement.
                        var idCCr = QueryFirstOrDefault<long?>(sql, new { financeiroinfo.TransacaoId, origemid });

                        if (idCCr == null)
                        {
                            // This repository shares the model context, but it is not referenced
                            // inside the block.
                            using (var ccRepos = new ContasCorrentesRepository(ModelContext))
                            {
                                // Valida se o Id do Caixa/Conta é válido e se pode movimentar
                                var contacorrenteid = financeiroinfo.ContaCorrenteId;

                                // An account on the payment's document info overrides the flow's
                                // ContaCorrenteId.
                                if (pagamento.DocumentoFinanceiroInfo != null)
                                {
                                    if (pagamento.DocumentoFinanceiroInfo.ContaCorrenteId != null)
                                    {
                                        contacorrenteid = pagamento.DocumentoFinanceiroInfo.ContaCorrenteId;
                                    }
                                }

                                // Raised before any movement is written when neither source
                                // supplies an account.
                                if (contacorrenteid == null)
                                {
                                    throw new Exception("Identificador da conta corrente inválido para transação que movimenta conta corrente!\n" + "Contate o suporte");
                                }

                                // Reads the daily balance for the movement date and falls back to
                                // the account's current balance. Only the null test below uses the
                                // value, to prove the account exists.
                                sql =
                                    // Pode usar o saldo projetado ? 
                                    "SELECT ISNULL(fcs.fin24_saldofinal, fc.fin07_saldoatual) FROM fin07_contascorrentes fc LEFT JOIN [fin24_contascorrentes-saldos] fcs ON " +
                                    "fcs.fin07_id = fc.fin07_id " +
                                    $"AND fcs.fin24_data = '{financeiroinfo.DataHoraMovimento.ToSqlDateString()}' " +
                                    $"WHERE fc.fin07_id = {contacorrenteid} ";

                                var saldo = QueryFirstOrDefault<decimal?>(sql);

                                // A null result means no fin07 row for this id, because the ISNULL
                                // fallback only covers a missing daily balance.
                                if (saldo == null)
                                {
                                    throw new Exception(
                                        $"Identificador da conta corrente inválido para transação que movimenta conta corrente! ({contacorrenteid})" +
                                        "\n" + "Contate o suporte"
                                        );
                                }

                                // 1. Confere o acao
                                if (paramTransacao.AcaoContaCorrente == null)
                                {
                                    // The message shows the flow's account id, not the one chosen
                                    // from the document info.
                                    throw new Exception(
                                        $"Tipo de ação inválida para transação que movimenta conta corrente! ({financeiroinfo.ContaCorrenteId})" +
                                        "\n" + "Contate o suporte"
                                    );
                                }

                                // 2. Pré-pago entra sempre como ativo para alerta na conta corrente (com situação pendente de uso)
                                var situacao = "CMP";
                                // A substring test against the text "CC;VAL"; CC and VAL payments
                                // are recorded as ABO instead of CMP.
                                if ("CC;VAL".Contains(pagamento.DocumentoFinanceiroId))
                                {
                                    situacao = "ABO";
                                }

                                // Caso seja a utilização de um pré-pago
                                var codBaixaPre = pagamento.DocumentoFinanceiroInfo?.ContaCorrenteCodigo ?? "";

                                // Codes starting with PRE settle earlier pending movements by
                                // ticket and create no new movement for this payment.
                                if (codBaixaPre.StartsWith("PRE"))
                                {
                                    // Baixa o car ou chq que estava aguardando uso
                                    var ticket = pagamento.DocumentoFinanceiroInfo.ContaCorrenteCodigo.ToUpper();

                                    var parametrosTicket = new DynamicParameters();
                                    parametrosTicket.Add("ticket", ticket);

                                    // Sets the compensation date to today and the situation to the
                                    // value chosen above, CMP or ABO.
                                    ExecuteSqlCommand(
                                        "UPDATE fin09_movimentacoescc SET fin09_datacompensacao = '" + $"{DateTime.Now.ToSqlDateString()}' ," +
                                        "fin09_situacao = '" + $"{situacao}' " +
                                        "WHERE fin09_ticket = @ticket ",
                                        CommandType.Text,
                                        parametrosTicket
                                        );
                                }
                                else
                                {
                                    // Baixa normal
                                    if (pagamento.Tipo == "T") // Já contempla o REC-FAC automaticamente 
                                    {
                                        // A payment of type T flips the configured action E to S
                                        // and any other value to E, for this payment's parameters
                                        // only.
                                        paramTransacao.AcaoContaCorrente = paramTransacao.AcaoContaCorrente == "E" ? "S" : "E";
                                    }

                                    // Gera a movimentação
                                    var movimento = new MovimentacaoCC
                                    {
                                        ContaCorrenteId = contacorrenteid.Value,
                                        Data = financeiroinfo.DataHoraMovimento == DateTime.MinValue ? DateTime.Now : financeiroinfo.DataHoraMovimento,
                                        DataCompensacao = (pagamento.DocumentoFinanceiroId == "DH" ? DateTime.Now : default(DateTime?)),
                                        DocumentoFinanceiroId = pagamento.DocumentoFinanceiroId,
                                        DocumentoFinanceiroInfoId = pagamento.DocumentoFinanceiroInfoId,
                                        EmpresaId = financeiroinfo.EmpresaId,
                                        Historico = financeiroinfo.Historico,
                                        Origem = financeiroinfo.TransacaoId,
                                        OrigemId = origemid,
                                        Situacao = situacao,
                                        Tipo = paramTransacao.AcaoContaCorrente,
                                        Valor = Math.Abs(pagamento.Valor)
                                    };

                                    // Value is the absolute payment value, so direction comes only
                                    // from Tipo. A movement date of DateTime.MinValue becomes now,
                                    // and only DH movements are compensated on creation.
                                    ModelContext.MovimentacoesCCs.Add(movimento);
                                    // Each movement is saved on its own, so a failure in a later
                                    // payment leaves earlier ones stored.
                                    ModelContext.SaveChanges();
                                }
                            }
                        }
                        else
                        {
                            // Logged instead of posting again when an active movement for this
                            // origin exists.
                            Logger.Info($"Movimento de C/C já gerado para a transação! (Trs: {financeiroinfo.TransacaoId} - Origem: {financeiroinfo.Origem})");
                        }
                    }
                }

                // Caso tenha sido indicado algum doc fiscal movimenta o mesmo (independente de ter movimentado algum pagamento)
                if (financeiroinfo.Faturas?.Any() == true)
                {
                    // Each invoice becomes one incoming FAT movement, already in CMP, with the
                    // flow id as OrigemId.
                    foreach (var fatura in financeiroinfo.Faturas)
                    {
                        var historico = financeiroinfo.Historico;                                        

                        var movimento = new MovimentacaoCC
                        {
                            ContaCorrenteId = fatura.ContaCorrenteId,
                            Data = financeiroinfo.DataHoraMovimento,
                            DataCompensacao = DateTime.Now,
                            DocumentoFinanceiroId = "FAT", // Não gera título pois é uma conta pais 	
                            DocumentoFinanceiroInfoId = fatura.DocumentoFinanceiroInfoId,
                            EmpresaId = financeiroinfo.EmpresaId,
                            Historico = historico,
                            Origem = financeiroinfo.TransacaoId,
                            OrigemId = financeiroinfo.Id,
                            Situacao = "CMP", // Gera já concluído
                            Tipo = "E",
                            Valor = fatura.Valor
                        };

                        ModelContext.MovimentacoesCCs.Add(movimento);
                        // Saved per invoice.
                        ModelContext.SaveChanges();
                    }
                }

                // Remittances are built after every payment and invoice, so all qualifying boleto
                // titles of the call are grouped by account together.
                if (boletosGerar.Any())
                {
                    // The titles in the list are already saved with ids, which GerarRemessaBoletos
                    // writes into the remittance link.
                    GerarRemessaBoletos(boletosGerar);
                }

            } // Fim do pagamentos

            // Trata os trocos (se houver)
            // NÃO movimenta o título pois ele não paga, gera o crédito e pre pago para uso futuro
            if (financeiroinfo.Trocos != null)
            {
                // Change never touches titles; each entry produces an incoming movement and, for
                // PRE, a pending CCR movement with its own ticket.
                foreach (var troco in financeiroinfo.Trocos)
                { 
                    // Dá baixa no pré associado (caso exista) e cria o novo pago (inclusived com base associado caso seja cartão)
                    var ticket = "PRE" + troco.OrigemId;

                    // Caso tenha uma origem (pré-pago associado) controla (Id de uma pré pagamento - CCr ou ADI)
                    if (!string.IsNullOrEmpty(troco.OrigemId))
                    {
                        // Only runs when the change names an origin; example: OrigemId 123 settles
                        // the movement whose ticket is PRE123 and marks it CMP today.
                        var parametrosTicket = new DynamicParameters();
                        parametrosTicket.Add("ticket", ticket);

                        ExecuteSqlCommand(
                            "UPDATE fin09_movimentacoescc SET fin09_situacao = 'CMP', fin09_dataCompensacao = GETDATE() " + // o prepago é usado no mesmo dia
                            "WHERE " + 
                            "fin09_ticket = @ticket ",
                            CommandType.Text,
                            parametrosTicket
                        );
                    }

                    // Adiciona o troco ao histórico
                    if (!financeiroinfo.Historico.Contains(" - TROCO"))
                    {
                        // The suffix is added once, with the first ticket, and the altered
                        // Historico is used for every change movement of the call.
                        financeiroinfo.Historico += " - TROCO (" + ticket + ")";
                    }

                    // Change of type PRE is stored as CMP and any other change as ABO; both are
                    // incoming.
                    ModelContext.MovimentacoesCCs.Add(new MovimentacaoCC {
                            ContaCorrenteId = troco.ContaCorrenteId,
                            Data = financeiroinfo.DataHoraMovimento,
                            DataCompensacao = DateTime.Now,
                            DocumentoFinanceiroId = troco.DocumentoFinanceiroId, 
                            DocumentoFinanceiroInfoId = troco.DocumentoFinanceiroInfoId,
                            EmpresaId = financeiroinfo.EmpresaId,
                            Historico = financeiroinfo.Historico,
                            Origem = financeiroinfo.TransacaoId,
                            OrigemId = String.IsNullOrEmpty(ticket) ? financeiroinfo.Id : ticket,
                            Situacao = (troco.DocumentoFinanceiroId == "PRE" ? "CMP" : "ABO"),
                            Tipo = "E",
                            Valor = troco.Valor
                        }
                    );

                    // Caso seja pré-pagamento gera a carteira para uso futuro
                    if (troco.DocumentoFinanceiroId == "PRE")
                    {
                        // Registra o pré-pagamento
                        ModelContext.MovimentacoesCCs.Add(new MovimentacaoCC
                        {
                            ContaCorrenteId = troco.ContaCorrenteId,
                            Data = financeiroinfo.DataHoraMovimento,
                            DataCompensacao = DateTime.Now,
                            DocumentoFinanceiroId = "CCR", // Gera Carteira para posterior controle
                            DocumentoFinanceiroInfoId = troco.DocumentoFinanceiroInfoId,
                            EmpresaId = financeiroinfo.EmpresaId,
                            Historico = financeiroinfo.Historico,
                            Origem = financeiroinfo.TransacaoId,
                            OrigemId = String.IsNullOrEmpty(ticket) ? financeiroinfo.Id : ticket,
                            Situacao = "PDE", // Pendente de uso, quando liquidar é "CMP"
                            Ticket = "PRE" + StringExtensions.GenerateDigitKey(8),
                            Tipo = "S",
                            Valor = troco.Valor
                        }
                        );

                    }

                    // Saves this entry's change movements before the next one, so the CCR ticket
                    // exists for later settlement. A later payment whose document
                    // ContaCorrenteCodigo equals that ticket, or a change whose OrigemId follows
                    // its PRE prefix, updates it through the ticket-matching statements above.
                    ModelContext.SaveChanges();
                }
            }

            // Para o caso da transação gerar automaticamente (e de forma controlada)
            if (financeiroinfo.MovimentosCC != null)
            {
                // Preset movements are handed to ContasCorrentesRepository.AddOrUpdateMovimento on
                // the shared context; nothing here saves them.
                foreach (var movimentoCc in financeiroinfo.MovimentosCC)
                {
                    // Monta o histórico e outras informações do movimento
                    using (var ccRepos = new ContasCorrentesRepository(ModelContext))
                    {
                        // A new repository instance is created and disposed for each movement.
                        ccRepos.AddOrUpdateMovimento(movimentoCc);
                    }
                }
            }
        }
        /// <summary>
        /// Re-keys the titles and movements produced from one document under a transaction origin.
        /// Changes are made to tracked entities only, so they persist when the caller saves.
        /// </summary>
        public void UpdateOrigemIdMovimentacao(object docinfoid, string origem, string origemid)
        {
            // A null document id leaves everything unchanged.
            if (docinfoid == null)
            {
                return;
            }

            // Unboxing requires the object to hold a long; a boxed int or other type throws
            // InvalidCastException.
            var docInfoId = (long) docinfoid;

            // Atualiza os títulos gerados pelos documentos vinculados
            var titulos = ModelContext.TitulosFinanceiros
                .Where(x => x.DocumentoFinanceiroInfoId == docInfoId && x.Origem == origem);

            // The query runs when enumerated, loading the matching titles into the context so
            // their OrigemId changes are tracked.
            foreach (var titulo in titulos)
            {
                titulo.OrigemId = origemid;
            }

            // Atualiza os movimentos da CC gerados pelo mesmo documento informado (consolidação de saldo já movimentado)
            var movimentosCC = ModelContext.MovimentacoesCCs
                .Where(x => x.DocumentoFinanceiroInfoId == docInfoId && x.Origem == origem);

            // Movements follow the same document and origin filter as the titles.
            foreach (var movimentocc in movimentosCC)
            {
                movimentocc.OrigemId = origemid;
            }
        }

        /// <summary>
        /// Atualiza os saldo dos títulos de todas as negociações de lançamentos financeiros.
        /// </summary>
        /// <param name="lancamentoid">Id do lançamento financeiro</param>
        /// <param name="estorno">True, caso seja para estornar - default: false</param>
        public void UpdateSaldoTitulo(long lancamentoid, string transacaoid = null, bool estorno = false)
        {
            // Recomputes every title linked to the entry over all its links, not only this entry.
            // TotalLancamentos sums active BXP, BXT and CMP links; ValorLiquido sums all active
            // links, with DES, TXC and TXE negated. A positive remainder keeps the title open (A,
            // or C for CON-CAT), otherwise Q. Example: Valor 100 with active CMP 60 gives saldo 40
            // and A; adding CMP 40 gives 0 and Q. CMP 100 plus DES 5 gives ValorLiquido 95.
            var sql = "UPDATE fin03_titulos " +
                      "SET " +
                        $" fin03_situacao = IIF(fin03_valor - l.TotalLancamentos > 0, '{(transacaoid == "CON-CAT" ? "C" : "A")}', 'Q') " +
                        $"{(transacaoid != "CON-CAT" ? ", fin03_datapagamento = " + (estorno ? "NULL" : "l.DataPagamento ") : "")} " +
                        $", fin03_dataconciliacao = {((transacaoid == "CON-CAT") ? "GETDATE()" : "NULL")} " +
                        $", seg02_conciliacaoid = {(transacaoid == "CON-CAT" && UserId.Value != Guid.Empty ? $"'{UserId.Value}'" : "NULL")} " +
                        $", fin03_valorsaldo = fin03_valor - l.TotalLancamentos" +
                        $", fin03_valorliquido = l.ValorLiquido " +
                      "FROM (SELECT " +
                        "rf.fin03_id TituloId, " +
                        " MAX (IIF(ftl.fin04_estornado = 0, ftl.fin04_datapagamento, NULL)) DataPagamento, " +
                        // O REM reduz o valor do título (valor total - rem) e por isso não é contabilizado nos totais
                        " SUM (IIF(ftl.tip06_id IN ('BXP', 'BXT', 'CMP'), IIF(ftl.fin04_estornado = 0, rf.rel17_valor, 0),0)) TotalLancamentos " +
                        ", SUM (IIF(ftl.fin04_estornado = 0, rf.rel17_valor, 0) * IIF(ftl.tip06_id IN ('DES', 'TXC', 'TXE'), -1, 1)) ValorLiquido" +
                        $" FROM rel17_fin03xfin04 rf " +
                        " LEFT JOIN fin04_tituloslancamentos ftl ON ftl.fin04_id = rf.fin04_id " +
                        " LEFT JOIN fin03_titulos tt ON tt.fin03_id = rf.fin03_id " +
                        " LEFT JOIN tip06_lancamentosfinanceiros tl ON tl.tip06_id = ftl.tip06_id " +
                        " WHERE rf.fin03_id IN (SELECT " + 
                            " rf.fin03_id " +
                            " FROM " +
                            " rel17_fin03xfin04 rf " +
                            $" WHERE rf.fin04_id = {lancamentoid}) " +
                        " GROUP BY rf.fin03_id ) l " +
                      $"WHERE fin03_id = l.TituloId;";

            // The payment date is the latest among active entries, becomes NULL on reversal and is
            // left untouched for CON-CAT. The reconciliation date is set only for CON-CAT, which
            // also reads UserId.Value and so needs a user.
            ExecuteSqlCommand(sql, CommandType.Text);

            // NÃO ATUALIZA O SALDO NO REL COM VALOR TOTAL DO TÍTULO! (o valor do título pode ser atualizado por ajuste após sua criação)
            // SE O SALDO FOR ATUALIZADO NO REL O REM SERÁ REFLETIDO ERRADO (VALOR RESIDUAL SERÁ DUPLCADO - Exemplo problema: TRA 04/2024_32)
            if (!estorno)
            {
                // Copies each title's new remaining balance into the link row of this entry, which
                // keeps a snapshot of the balance left after it.
                sql =
                    "UPDATE rel17_fin03xfin04 SET " +
                    "rel17_saldoremanescente = l.Saldo " +
                    "FROM ( " +
                    "SELECT ft.fin03_id TituloId, " +
                        "rf.fin04_id LancamentoId, " +
                        "ft.fin03_valorSaldo Saldo " +
                        "FROM fin03_titulos ft " +
                        "INNER JOIN rel17_fin03xfin04 rf ON rf.fin03_id = ft.fin03_id " +
                        $"WHERE rf.fin04_id = {lancamentoid} " +
                    ") l " +
                    $"WHERE fin04_id = {lancamentoid} " +
                    "AND fin03_id = l.TituloId;";

                // Runs only after the title update above, because it reads the fin03_valorsaldo
                // that statement just wrote.
                ExecuteSqlCommand(sql, CommandType.Text);
            }

        }

    }

}
