/*
 * Reads and writes financial titles (cheques, card payments, invoices, bank slips and others) and
 * the payment entries linked to them, mixing Entity Framework change tracking on ModelContext with
 * raw SQL and Dapper queries on the same connection. AddLancamento is the main write path: it
 * stores a payment entry plus any derived fee, surcharge and discount entries, then hands it to
 * TransacoesRepository and FinanceiroRepository. It then calls AtualizaSaldoStatusTitulos to
 * refresh account balances, title flags and the treasury cash box. EstornarTitulos and
 * EstornarLancamentosTitulos undo the same side effects. Cheque operations change each title's
 * Situacao code and its document info and save per title. Several methods open their own database
 * transaction, while AddLancamento joins one already running on ModelContext.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web.Http.OData.Query;
using Dapper;
using Hangfire.Server;
using Ionic.Zip;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.CentralMensagens.Enums;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Lists;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Sistema;
using FenteDex.BaseModels.Sistema.Proxy;
using FenteDex.BaseModels.Tipos;
using FenteDex.EFModel;
using FenteDex.Helpers.Boleto.Servicos;
using FenteDex.Helpers.Mail.Helpers;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Converters;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using FenteDex.Repository.Entidades;
using FenteDex.Repository.Sistema;
using FenteDex.Templates.Proxies.Fatura;

namespace FenteDex.Repository.Financeiro
{
    /// <summary>
    /// Repository for TituloFinanceiro rows (table fin03_titulos) built on RepositoryBase, whose
    /// ModelContext, UserId, Logger and query helpers are used throughout; helper repositories
    /// created here are handed the same ModelContext so their work shares its connection and any
    /// open transaction.
    /// </summary>
    public class TitulosFinanceirosRepository : RepositoryBase<TituloFinanceiro>
    {
        /// <summary>
        /// Backing field for transacaoRepos; stays null until the property is first read.
        /// </summary>
        private TransacoesRepository _transacaoRepos;

        /// <summary>
        /// Lazily created TransacoesRepository bound to this repository's ModelContext, so the
        /// transaction handling done from AtualizaSaldoStatusTitulos and EstornarLancamentosTitulos
        /// runs inside whatever database transaction ModelContext currently has open.
        /// </summary>
        public TransacoesRepository transacaoRepos
        {
            get
            {
                if (_transacaoRepos is null)
                {
                    _transacaoRepos = new TransacoesRepository(ModelContext);
                }
                return _transacaoRepos;
            }
        }
        
        /// <summary>
        /// Passes null to the base, the same as calling the other constructor with its default
        /// argument.
        /// </summary>
        public TitulosFinanceirosRepository() : base(null)
        {
        }

        /// <summary>
        /// The given ModelDb is passed on to the base unchanged; helper repositories created later
        /// reuse it through ModelContext.
        /// </summary>
        public TitulosFinanceirosRepository(ModelDb modelcontext = null) : base(modelcontext)
        {
        }

        /// <summary>
        /// For an existing title (Id above zero) a Nominal whose Id is 0 is detached before saving,
        /// so an empty nominal object sent with an update is not stored; new titles keep whatever
        /// Nominal they carry.
        /// </summary>
        public override object AddOrUpdate(TituloFinanceiro entity)
        {
            if (entity.Id > 0)
            {
                if (entity.Nominal?.Id == 0)
                    entity.Nominal = null;
            }

            return base.AddOrUpdate(entity);
        }

        /// <summary>
        /// Deletes a title, or, when it already has live payment entries, reverses them through
        /// TransacoesRepository instead of removing the row directly. The whole operation runs in
        /// its own transaction, and any failure is rolled back, logged and rethrown as a plain
        /// Exception carrying the full message.
        /// </summary>
        public override bool Delete(string id)
        {
            using (var transacao = ModelContext.Database.BeginTransaction())
            using (var transaRepo = new TransacoesRepository(ModelContext))
            {
                try
                {
                    
                    // Reads the title's sis06_id transaction code; the value is later passed to
                    // HandleTransacao as the transaction the title belongs to.
                    var sql = @"SELECT tit.sis06_id FROM fin03_titulos tit 
                                    WHERE fin03_id = @Id ";

                    var transacaoId = Query<string>(sql, new { Id = id }).FirstOrDefault();

                    // A null result means either that no title has this id or that its transaction
                    // code is empty; both cases stop the delete with the same message.
                    if (transacaoId is null)
                        throw new Exception("Não é possível excluir o título, pois encontra-se vinculado a outro documento!");

                    // Selects payment entries linked through rel17 that are neither flagged as
                    // reversed nor carry a reversal user; only their presence decides which branch
                    // runs below.
                    sql = @"SELECT * FROM rel17_fin03xfin04 rf 
                                    INNER JOIN fin04_tituloslancamentos ft ON ft.fin04_id = rf.fin04_id 
                                    WHERE rf.fin03_id = @Id AND ft.fin04_estornado = 0
                                    AND ft.seg02_estornoid IS NULL ";

                    var lancamentosPg = Query(sql, new { Id = id }).ToList();

                    // Invoices tied to the title are released before either branch runs, so the
                    // release is part of the same transaction and is rolled back with it on
                    // failure.
                    transaRepo.LiberaFaturas(id);

                    // With live payments the title goes through HandleTransacao with its last
                    // argument true, the same form EstornarLancamentosTitulos uses to reverse
                    // entries; without them the base delete removes the row.
                    if (lancamentosPg.Count > 0)
                    {
                        transaRepo.HandleTransacao(transacaoId, id, UserId.ToString(), true);
                    }
                    else
                    {
                        base.Delete(id);
                    }

                    // Flushes the tracked changes made by the base delete or by
                    // TransacoesRepository so they are written inside the transaction before it
                    // commits.
                    ModelContext.SaveChanges();
                    transacao.Commit();

                    return true;
                }
                catch (DbEntityValidationException e)
                {
                    // The three catch blocks differ only in how the message is built: validation
                    // errors are joined one per line, the others use FullMessageException. Each
                    // rolls back first so no partial delete survives.
                    transacao.Rollback();
                    var errors = e.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
                    var fullErrorMessage = string.Join("\n", errors);
                    Logger.Error(fullErrorMessage);

                    throw new Exception(fullErrorMessage);
                }
                catch (DbUpdateException e)
                {
                    transacao.Rollback();
                    Logger.Error(e);
                    throw new Exception(e.FullMessageException());
                }
                catch (Exception e)
                {
                    transacao.Rollback();
                    Logger.Error(e);
                    throw new Exception(e.FullMessageException());
                }
            }
        }

        /// <summary>
        /// Loads one title with its document and document info and flattens it into an anonymous
        /// object for the client, including a nested payer block (entidadeTitulo) and the title's
        /// payment entries. Returns null when no title matches the key.
        /// </summary>
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // A key that is not a number leaves tituloId at 0 instead of throwing.
            long.TryParse(keyValues[0].ToString(), out var tituloId);


            // Only DocumentoFinanceiro and DocumentoFinanceiroInfo are eagerly included; Nominal,
            // Entidade, addresses and the lancamentos read below are reached through navigation
            // properties after the list is materialized.
            var tituloInfo = ModelContext.TitulosFinanceiros.Where(x => x.Id == tituloId)
                .Include(d => d.DocumentoFinanceiro)
                .Include(d => d.DocumentoFinanceiroInfo)
                .ToList();

            if (tituloInfo is null || !tituloInfo.Any())
                return null;

            // The payer block is built from the first loaded title.
            var nominal = tituloInfo.FirstOrDefault().Nominal;
            var entidade = tituloInfo.FirstOrDefault().Entidade;

            var entidadeTitulo = (object)null;

            // A nominal on the title takes precedence over the title's entity; the entity block is
            // built only when there is no nominal, and entidadeTitulo stays null when neither
            // exists.
            if (!(nominal is null))
            {
                // The nominal's own fields are copied as they are; its address, when present, adds
                // the state id through Cidade, so Cidade is read whenever an address exists.
                entidadeTitulo = new
                {
                    nominal.Id,
                    nominal.EntidadeId,
                    nominal.Carro,
                    nominal.Codigo,
                    nominal.DependenteId,
                    nominal.Email,
                    Endereco = nominal.Endereco != null
                               ? new
                               {
                                   nominal.Endereco.Id,
                                   nominal.Endereco.Cidade.EstadoId,
                                   nominal.Endereco.CidadeId,
                                   nominal.Endereco.Bairro,
                                   nominal.Endereco.Cep,
                                   nominal.Endereco.Complemento,
                                   nominal.Endereco.Descricao,
                                   nominal.Endereco.InscricaoEstadual,
                                   nominal.Endereco.InscricaoMunicipal,
                                   nominal.Endereco.Logradouro,
                                   nominal.Endereco.Lote,
                                   nominal.Endereco.Numero,
                                   nominal.Endereco.Quadra
                               }
                               : null,
                    nominal.KM,
                    nominal.Motorista,
                    nominal.Nome,
                    nominal.Placa,
                    nominal.Telefone
                };
            }
            else
            {
                if (!(entidade is null))
                {
                    // The entity branch picks the principal address, e-mail and phone, and the IE
                    // and IM document numbers by TipoId; a missing one yields null for that field.
                    // Keys here are lower-case, and the entity's Id fills both entidadeId and
                    // nominalId.
                    var enderecoPrincipal = entidade.Enderecos.FirstOrDefault(e => e.Principal);

                    entidadeTitulo = new
                    {
                        cep = entidade.Codigo,
                        email = entidade.Emails?.FirstOrDefault(e => e.Principal)?.Endereco,
                        entidadeId = entidade.Id,
                        endereco = enderecoPrincipal != null
                               ? new
                               {
                                   enderecoPrincipal.Id,
                                   enderecoPrincipal.Cidade.EstadoId,
                                   enderecoPrincipal.CidadeId,
                                   enderecoPrincipal.EntidadeId,
                                   enderecoPrincipal.Bairro,
                                   enderecoPrincipal.Cep,
                                   enderecoPrincipal.Complemento,
                                   enderecoPrincipal.Descricao,
                                   enderecoPrincipal.Identificador,
                                   enderecoPrincipal.Logradouro,
                                   enderecoPrincipal.Lote,
                                   enderecoPrincipal.Numero,
                                   enderecoPrincipal.Principal,
                                   enderecoPrincipal.Quadra
                               }
                               : null,
                        nominalId = entidade.Id,
                        ie = entidade.Documentos?.FirstOrDefault(e => e.TipoId == "IE")?.Numero,
                        im = entidade.Documentos?.FirstOrDefault(e => e.TipoId == "IM")?.Numero,
                        nome = entidade.Nome,
                        telefone = entidade.Telefones?.FirstOrDefault(e => e.Principal)?.Numero
                    };
                }
            }

            // Projects the title itself. ContaCorrenteCodigo prefers the linked account's code
            // when ContaCorrenteId is set, otherwise the free-text code; NumeroParcela falls back
            // to 1. Cpf_Cnpj and Nome come from the title's entity, then from the nominal's
            // entity, then from the nominal itself, and NominalEntidadeId takes the nominal's
            // entity or else the title's.
            return tituloInfo.Select(x => new
            {
                x.Id,
                x.DataCobranca,
                x.DataConciliacao,
                x.DataCustodia,
                x.DataDevolvido,
                x.DataFactory,
                x.DataLancamento,
                x.DataPagamento,
                x.DataVencimento,
                x.DocumentoFinanceiroId,
                DescricaoFinanceiroId = x.DocumentoFinanceiro.Descricao,
                DocumentoFinanceiroInfo = new
                {
                    DocumentoFinanceiroInfoId = x.DocumentoFinanceiroInfo?.Id,
                    x.DocumentoFinanceiroInfo?.Agencia,
                    x.DocumentoFinanceiroInfo?.AlineaDevolucaoChequeId,
                    x.DocumentoFinanceiroInfo?.AssinaturaDigital,
                    x.DocumentoFinanceiroInfo?.Autorizacao,
                    x.DocumentoFinanceiroInfo?.BancoId,
                    x.DocumentoFinanceiroInfo?.CartaoId,
                    x.DocumentoFinanceiroInfo?.CaixaId,
                    x.DocumentoFinanceiroInfo?.Comprovante,
                    BoletoConta = x.DocumentoFinanceiroInfo.ContaCorrenteCodigo,
                    ContaCorrenteCodigo = (x.DocumentoFinanceiroInfo.ContaCorrenteId != null ?
                                           x.DocumentoFinanceiroInfo.ContaCorrente.Codigo : x.DocumentoFinanceiroInfo.ContaCorrenteCodigo),
                    ContaCorrenteDescricao = $"{x.DocumentoFinanceiroInfo?.ContaCorrente?.Codigo} - {x.DocumentoFinanceiroInfo?.ContaCorrente?.Descricao}",
                    x.DocumentoFinanceiroInfo?.ContaCorrenteId,
                    x.DocumentoFinanceiroInfo?.ContaCorrenteCustodiaId,
                    x.DocumentoFinanceiroInfo?.CMC7,
                    x.DocumentoFinanceiroInfo?.DataCancelamento,
                    x.DocumentoFinanceiroInfo?.DataConciliacao,
                    x.DocumentoFinanceiroInfo?.DataHoraServidor,
                    x.DocumentoFinanceiroInfo?.DataVencimento,
                    x.DocumentoFinanceiroInfo?.DiasFactory,
                    x.DocumentoFinanceiroInfo?.DocumentoFinanceiroId,
                    x.DocumentoFinanceiroInfo?.EntidadeId,
                    x.DocumentoFinanceiroInfo?.EntidadeCobradorId,
                    x.DocumentoFinanceiroInfo?.EmitenteCodigo,
                    x.DocumentoFinanceiroInfo?.EmitenteNome,
                    x.DocumentoFinanceiroInfo?.EntidadeNominalId,
                    x.DocumentoFinanceiroInfo?.FactoryConsolidado,
                    x.DocumentoFinanceiroInfo?.FactoryId,
                    cnpj = x.DocumentoFinanceiroInfo?.Factory?.Codigo.ToCNPJorCPF(),
                    nome = x.DocumentoFinanceiroInfo?.Factory?.Nome,
                    x.DocumentoFinanceiroInfo?.Historico,
                    x.DocumentoFinanceiroInfo?.NSU,
                    x.DocumentoFinanceiroInfo?.NSUCancelamento,
                    x.DocumentoFinanceiroInfo?.Numero,
                    NumeroParcela = x.DocumentoFinanceiroInfo?.NumeroParcela ?? 1,
                    x.DocumentoFinanceiroInfo?.RedeTefId,
                    x.DocumentoFinanceiroInfo?.TaxaFactory,
                    x.DocumentoFinanceiroInfo?.TEFControle,
                    x.DocumentoFinanceiroInfo?.Tipo,
                    x.DocumentoFinanceiroInfo?.TipoJurosFactory,
                    x.DocumentoFinanceiroInfo?.RemessaFactory,
                    x.DocumentoFinanceiroInfo?.UsuarioConciliacaoId,
                    x.DocumentoFinanceiroInfo?.ValorFactory
                },
                x.DocumentoFinanceiroInfoId,
                x.EmpresaId,
                NominalEntidadeId = x.Nominal != null ? x.Nominal?.EntidadeId : x.EntidadeId,
                Cpf_Cnpj = (x.Entidade != null ? x.Entidade?.Codigo : ((x.Nominal?.Entidade != null ? x.Nominal?.Entidade?.Codigo : x.Nominal?.Codigo))),
                Nome = (x.Entidade != null ? x.Entidade?.Nome : ((x.Nominal?.Entidade != null ? x.Nominal?.Entidade?.Nome : x.Nominal?.Nome))),
                x.Historico,
                Lancamentos = x.Lancamentos.Select(l => new
                {
                    l.Lancamento?.Id,
                    l.Lancamento?.DataLancamento,
                    l.Lancamento?.DataMovimento,
                    l.Lancamento?.DataPagamento,
                    l.Lancamento?.EmpresaId,
                    l.Lancamento?.Estornado,
                    l.Lancamento?.Observacao,
                    l.Lancamento?.TipoLancamentoFinanceiroId,
                    l.Lancamento?.TransacaoId,
                    l.Lancamento?.UsuarioId,
                    l.LancamentoId,
                    l.TituloId,
                    l.Valor
                }),
                entidadeTitulo,
                x.Numero,
                x.Origem,
                x.OrigemId,
                x.PlanoDeContaId,
                x.Situacao,
                x.TipoOperacao,
                x.UsuarioId,
                x.UsuarioConciliacaoId,
                x.Valor,
                x.ValorLiquido,
                x.ValorSaldo
            }).FirstOrDefault();
        }

        /// <summary>
        /// Typed variant of Search: takes the model's SQL from TituloFinanceiro.GetSqlQuery,
        /// filters by id and lets SQL Server return one JSON object (FOR JSON PATH without array
        /// wrapper) that JsonQuery turns back into a TituloFinanceiro.
        /// </summary>
        public override TituloFinanceiro SearchTyped(Guid? empresaid, params object[] keyValues)
        {
            // long.Parse throws on a non-numeric key, unlike Search which falls back to 0; only
            // the parsed long is embedded in the SQL text.
            var tituloId = long.Parse(keyValues[0].ToString());

            var sql = TituloFinanceiro.GetSqlQuery() +
                $" WHERE ft.fin03_id = {tituloId} " +
                "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            return JsonQuery<TituloFinanceiro>(sql);
        }

        /// <summary>
        /// Runs after a payment entry has been saved and passed to the transaction layer, once per
        /// linked title. It refreshes the bank account balance, unblocks the client for a cheque on
        /// a defaulting entry and marks factoring as consolidated. It also appends the payer name
        /// to the history and re-runs HandleTransacaoPC for each live entry of the title.
        /// </summary>
        private void AtualizaSaldoStatusTitulos(TituloFinanceiroLancamento lancamento)
        {
            foreach (var titulo in lancamento.Titulos)
            {
                // ATUALIZAR SALDOS CONTAS CORRENTE

                var sql = $@"SELECT fd.fin07_id ContaCorrenteId 
                        FROM dbo.fin03_titulos ft 
                        INNER JOIN dbo.fin10_documentofinanceiroinfo fd ON fd.fin10_id = ft.fin10_id 
                        WHERE ft.fin03_id = {titulo.TituloId}";

                // Account linked to the title's document info; null when the document has no
                // account.
                var ccId = QueryFirstOrDefault<long?>(sql);

                // The entry's own ContaId wins when non-zero, else the title's account is used.
                // Example: ContaId 0 and ccId 5 refresh account 5; ContaId 7 refreshes 7 whatever
                // ccId is; ContaId 0 with no ccId skips the refresh. Start and end are both the
                // title's payment date, so the range passed covers that one day.
                if (ccId.HasValue || lancamento.ContaId != 0)
                {
                    using (var ccRepo = new ContasCorrentesRepository(ModelContext))
                        ccRepo.AtualizaSaldo(lancamento.ContaId == 0 ? ccId.Value : lancamento.ContaId, titulo.DataPagamento, titulo.DataPagamento);
                }

                // ATUALIZAR STATUS E SALDO DOS TÍTULOS

                sql = $@"SELECT tt.fin03_id Id,tt.ent01_entidadeid EntidadeId,tt.aux10_id DocumentoFinanceiroId,tt.fin10_id DocumentoFinanceiroInfoId
                            FROM dbo.fin03_titulos tt WHERE tt.fin03_id = {titulo.TituloId} ";

                // Reads only id, entity, document type and document info id; these drive the three
                // conditional updates below.
                var tituloInfo = QueryFirstOrDefault<TituloFinanceiro>(sql);

                // For a cheque title on an entry flagged Inadimplente, the entity's client
                // relation (tip01_id CLI) is unblocked and its block date and user cleared; titles
                // without an entity are left alone.
                if (tituloInfo.DocumentoFinanceiroId == "CHQ" && lancamento.Inadimplente)
                {
                    // DESBLOQUEIA CLIENTE SE O CHEQUE N É INADIMPLENTE

                    if (tituloInfo.EntidadeId.HasValue)
                    {
                        ExecuteSqlCommand($@"UPDATE rel01_ent01xtip01 SET rel01_bloqueado = 0 ,rel01_databloqueio = NULL ,seg02_usuariobloqueioid = NULL 
                                                WHERE tip01_id = 'CLI' AND ent01_id = '{tituloInfo.EntidadeId}' ");

                    }
                }

                // Factoring entries set fin10_factoryconsolidado on the title's document info;
                // EstornarLancamentosTitulos sets it back to 0, and GetRemessasFactory lists only
                // remittances where it is still 0.
                if (lancamento.IsFactory)
                {
                    // MARCA CAMPO FACTORYCONSOLIDADO DO TÍTULO
                    ExecuteSqlCommand($@"UPDATE fin10_documentofinanceiroinfo SET fin10_factoryconsolidado = 1 WHERE fin10_id = {tituloInfo.DocumentoFinanceiroInfoId} ");
                }

                // Only BXT entries with a nominal name append ' (PAGO POR: code - name)' to the
                // title's history, with code and name sent as parameters and a null code sent as
                // an empty string. EstornarLancamentosTitulos cuts the history at the first '(PAGO
                // POR:' to undo this.
                if (!string.IsNullOrEmpty(lancamento.Nominal?.Nome))
                {
                    if (lancamento.TipoLancamentoFinanceiroId == "BXT")
                    {
                        var descricaoNome = $@"UPDATE fin03_titulos SET fin03_historico = CONCAT(fin03_historico, ' (PAGO POR: ', @Codigo, ' - ', @Nome, ')') WHERE fin03_id = {tituloInfo.Id} ";

                        var paramNome = new DynamicParameters();
                        paramNome.Add("@Codigo", lancamento.Nominal.Codigo ?? string.Empty);
                        paramNome.Add("@Nome", lancamento.Nominal.Nome);

                        ExecuteSqlCommand(descricaoNome, CommandType.Text, paramNome);
                    }
                }


                // ATUALIZA STATUS FINANCEIRO E SALDO

                sql = $@"SELECT tl.fin04_id FROM dbo.fin04_tituloslancamentos tl 
                        INNER JOIN dbo.rel17_fin03xfin04 r17 ON r17.fin04_id = tl.fin04_id 
                        WHERE r17.fin03_id = {titulo.TituloId} AND tl.fin04_estornado = 0 ";

                // Every non-reversed entry of the title, not just the current one, is passed to
                // HandleTransacaoPC with the current entry's TransacaoId and false as the last
                // argument.
                foreach (var id in Query<long>(sql).ToList())
                {
                    transacaoRepos.HandleTransacaoPC(lancamento.TransacaoId, id.ToString(), false);
                }
            }
        }

        /// <summary>
        /// Saves a batch of new or edited titles. Each title is normalized before saving,
        /// receivable BB titles get boleto remittance data, and any title that arrives with
        /// negotiation lines is settled at once. All tracked changes are flushed by one SaveChanges
        /// at the end, and any failure surfaces as a plain Exception carrying the full message.
        /// </summary>
        public void AdicionarTitulos(List<TituloFinanceiro> titulos)
        {
            try
            {
                foreach (var titulo in titulos)
                {
                    if (titulo.Nominal != null)
                    {
                        // A nominal lacking either code or name is dropped together with the
                        // document info's nominal reference, so incomplete payer data is not
                        // stored.
                        if (string.IsNullOrEmpty(titulo.Nominal.Codigo) || string.IsNullOrEmpty(titulo.Nominal.Nome))
                        {
                            titulo.Nominal = null;
                            titulo.DocumentoFinanceiroInfo.EntidadeNominalId = null;
                        }
                    }

                    // A title without its own entity inherits the nominal's EntidadeId.
                    if (titulo.EntidadeId == null && titulo.Nominal != null)
                        titulo.EntidadeId = titulo.Nominal?.EntidadeId;

                    // New titles with no saldo start with their full value outstanding. Example:
                    // Id 0, Valor 250 and ValorSaldo 0 give ValorSaldo 250; an edited title keeps
                    // its saldo even when it is 0.
                    if (titulo.Id == 0 && titulo.ValorSaldo == 0)
                        titulo.ValorSaldo = titulo.Valor;

                    // Cheques carry their account in ContaCorrenteCheque; it is copied into
                    // ContaCorrenteCodigo, the field Search reports as BoletoConta and as the
                    // fallback account code.
                    if (titulo.DocumentoFinanceiroId == "CHQ")
                        titulo.DocumentoFinanceiroInfo.ContaCorrenteCodigo = titulo.DocumentoFinanceiroInfo.ContaCorrenteCheque;


                    // New titles whose document info has no document type give it the title's
                    // type, keeping the two in step.
                    if (titulo.Id == 0 && titulo.DocumentoFinanceiroInfo.DocumentoFinanceiroId == null)
                    {
                        titulo.DocumentoFinanceiroInfo.DocumentoFinanceiroId = titulo.DocumentoFinanceiroId;
                    }

                    if (titulo.Nominal != null)
                        titulo.EntidadeNominalId = titulo.Nominal.Id;


                    // Calls the base save directly, so the Nominal-clearing rule in this class's
                    // AddOrUpdate override does not run for titles saved here.
                    base.AddOrUpdate(titulo);


                    // Receivable titles of type BB get boleto data and a remittance generated
                    // right after being saved.
                    if (titulo.DocumentoFinanceiroId == "BB" && titulo.TipoOperacao == "REC")
                        GerarDadosBoletoRemessa(titulo);

                    // Negotiation lines mean the title is paid on creation: a BXT entry for the
                    // full value, dated on the title's payment date and carrying the title's
                    // Origem as TransacaoId, is posted through AddLancamento. DataPagamento must
                    // have a value or .Value throws.
                    if (titulo.Negociacao.Any())
                    {
                        var lancamentoPg = new TituloFinanceiroLancamento()
                        {
                            DataLancamento = DateTime.Now,
                            DataMovimento = titulo.DataPagamento.Value,
                            DataPagamento = titulo.DataPagamento.Value,
                            EmpresaId = titulo.EmpresaId,
                            Nominal = titulo.Nominal,
                            Negociacao = titulo.Negociacao,
                            OperadorCaixaId = titulo.OperadorId,
                            Observacao = "BAIXA POR QUITAÇÃO IMEDIATA",
                            TipoLancamentoFinanceiroId = "BXT",
                            Titulos = new List<REL17_FIN03XFIN04>
                            {
                                new REL17_FIN03XFIN04()
                                {
                                    // The link row pairs the entry with this title for its whole
                                    // Valor, so the immediate settlement covers the title
                                    // completely.
                                    TituloId = titulo.Id,
                                    Valor = titulo.Valor
                                }
                            },
                            TransacaoId = titulo.Origem,
                            UsuarioId = titulo.UsuarioId,
                            Valor = titulo.Valor
                        };

                        //Faz o lançamento de pagamento
                        AddLancamento(lancamentoPg);
                    }
                }

                ModelContext.SaveChanges();
            }
            catch (Exception e)
            {
                throw new Exception(e.FullMessageException());
            }
        }

        /// <summary>
        /// Posts a payment entry for one or more titles. Nothing is done and true is returned
        /// unless the entry has titles and either negotiation lines or type CMP. Otherwise it
        /// checks the treasury cash box and stores the entry with any fee, surcharge and discount
        /// entries. It then updates title balances and dispatches the entry by type.
        /// AtualizaSaldoStatusTitulos refreshes related data, and the treasury entries are
        /// regenerated last.
        /// </summary>
        public bool AddLancamento(TituloFinanceiroLancamento lancamento)
        {
            var transferencia = false;
            if (lancamento.Titulos != null && lancamento.Titulos.Count != 0 && (lancamento.Negociacao != null && lancamento.Negociacao.Count != 0 || lancamento.TipoLancamentoFinanceiroId == "CMP"))
            {
                // CON-CAT marks a card reconciliation; it turns on the transfer handling below,
                // which rewrites TransacaoId and the titles' dates and picks the TXE fee type.
                transferencia = lancamento.TransacaoId == "CON-CAT";

                // True when no transaction is active on ModelContext. In that case this call
                // starts one and is the one that commits or rolls it back; otherwise it joins the
                // running transaction and leaves commit and rollback to whoever opened it.
                var currentTransaction = ModelContext.CurrentTransaction is null;

                var transaRepo = new TransacoesRepository(ModelContext);

                var transaction = currentTransaction ? ModelContext.Database.BeginTransaction().UnderlyingTransaction : ModelContext.CurrentTransaction;

                try
                {

                    // CMP entries skip the cash box check. For other types, when the company
                    // parameters enable the treasury cash box, a treasury box ('T') open on
                    // DataMovimento is required, and the entry is tied to it only if its entry
                    // type moves cash.
                    if (lancamento.TipoLancamentoFinanceiroId != "CMP")
                    {
                        var paramEmp = ModelContext.ParametrosEmpresas.FirstOrDefault(e => e.EmpresaId == lancamento.EmpresaId);

                        if (paramEmp.UtilizaCaixaTesouraria)
                        {
                            using (var caixaRepo = new CaixasVendasRepository(ModelContext))
                            {

                                var caixaId = caixaRepo.GetCaixaPorDataAbertura(lancamento.EmpresaId, lancamento.DataMovimento, "T");

                                if (caixaId is null)
                                    throw new Exception("Não é possível realizar o lançamento, pois não há caixa da tesouraria aberto para a data de pagamento informada!");

                                var lanc = ModelContext.TiposLancamentosFinanceiros.FirstOrDefault(l => l.Id == lancamento.TipoLancamentoFinanceiroId);

                                if (lanc.MovimentaCaixa)
                                    lancamento.CaixaId = caixaId.Value;
                            }
                        }
                    }

                    // A missing payment date becomes the movement day when that day is in the
                    // past, else now. Example: DataMovimento three days ago at 14:30 gives that
                    // day at 00:00; DataMovimento today gives the current date and time.
                    if (lancamento.DataPagamento == null)
                        lancamento.DataPagamento = lancamento.DataMovimento.Date < DateTime.Now.Date ? (DateTime?)lancamento.DataMovimento.Date : DateTime.Now;

                    // When net equals gross there is no fee, surcharge or discount to split out:
                    // each linked title without its own payment date takes the entry's date, and
                    // the entry is saved as it is.
                    if (lancamento.ValorLiquido == lancamento.Valor)
                    {

                        foreach (var tt in lancamento.Titulos)
                        {
                            tt.DataPagamento = tt.DataPagamento ?? lancamento.DataPagamento;
                        }

                        ModelContext.TitulosLancamentos.Add(lancamento);

                        ModelContext.SaveChanges();
                    }
                    else
                    {
                        // A zero ValorBruto defaults to Valor before the entry is stored with its
                        // derived amounts.
                        if (lancamento.ValorBruto == 0)
                            lancamento.ValorBruto = lancamento.Valor;

                        // A card reconciliation is posted as REC-BXA. Each title's NSU and
                        // authorization (empty when null) are written to its document info. Its
                        // launch, due and payment dates are overwritten from the link row, and its
                        // conciliation date is set to the server's current time.
                        if (transferencia)
                        {
                            lancamento.TransacaoId = "REC-BXA";

                            foreach (var title in lancamento.Titulos)
                            {
                                var paramDoc = new DynamicParameters();
                                paramDoc.Add("@NSU", title.NSU ?? string.Empty);
                                paramDoc.Add("@Autorizacao", title.Autorizacao ?? string.Empty);

                                ExecuteSqlCommand($@"UPDATE fin10_documentofinanceiroinfo SET fin10_nsu = @NSU ,fin10_autorizacao = @Autorizacao 
                                                                WHERE fin10_id IN (SELECT ft.fin10_id FROM dbo.fin03_titulos ft WHERE ft.fin03_id = {title.TituloId});", CommandType.Text, paramDoc);

                                ModelContext.ExecuteSqlCommand($@"UPDATE fin03_titulos SET 
                                                            fin03_datalancamento = '{title.DataMovimento:yyyy-MM-dd HH:mm:ss}'
                                                            , fin03_dataconciliacao = GETDATE()
                                                            , fin03_datavencimento = '{title.DataVencimento:yyyy-MM-dd HH:mm:ss}'
                                                            , fin03_datapagamento = '{title.DataPagamento:yyyy-MM-dd HH:mm:ss}' 
                                                                WHERE fin03_id = {title.TituloId};");
                            }

                        }

                        ModelContext.TitulosLancamentos.Add(lancamento);

                        // The main entry is saved on its own first; the derived entries below are
                        // added afterwards and flushed by the next SaveChanges.
                        ModelContext.SaveChanges();

                        // A fee becomes a separate entry whose amount is split across titles by
                        // each title's share of Valor, rounded to cents. Example: Valor 200,
                        // titles of 150 and 50 and Taxa 4 give 3.00 and 1.00. Shares are rounded
                        // one by one, so three titles of 100 with Taxa 1 get 0.33 each, totalling
                        // 0.99.
                        if (lancamento.Taxa > 0)
                        {
                            //Lancamento Taxa Credito/Debito
                            var debitoLancamento = new TituloFinanceiroLancamento();

                            debitoLancamento.CaixaId = lancamento.CaixaId;
                            debitoLancamento.DataLancamento = lancamento.DataLancamento;
                            debitoLancamento.DataMovimento = lancamento.DataMovimento;
                            debitoLancamento.DataPagamento = lancamento.DataPagamento;
                            debitoLancamento.EmpresaId = lancamento.EmpresaId;
                            debitoLancamento.Observacao = lancamento.Observacao;
                            debitoLancamento.OperadorCaixaId = lancamento.OperadorCaixaId;
                            debitoLancamento.UsuarioId = lancamento.UsuarioId;
                            debitoLancamento.TransacaoId = lancamento.TransacaoId;
                            debitoLancamento.Titulos = lancamento.Titulos.Select(x => new REL17_FIN03XFIN04() { TituloId = x.TituloId, Valor = Math.Round((x.Valor / lancamento.Valor) * lancamento.Taxa, 2) }).ToList();
                            debitoLancamento.Valor = lancamento.Taxa;

                            // Reconciliation fees get type TXE and their own observation, other
                            // fees TXC. TransacaoId is copied after the reconciliation rewrite, so
                            // in that case it is already REC-BXA.
                            if (transferencia)
                            {
                                debitoLancamento.Observacao = $"TAXA CALCULADA AUTOMATICAMENTE NA CONCILIAÇÃO DE CARTÃO";
                                debitoLancamento.TipoLancamentoFinanceiroId = "TXE";

                            }
                            else
                            {
                                debitoLancamento.Observacao = $"TAXA CALCULADA AUTOMATICAMENTE";
                                debitoLancamento.TipoLancamentoFinanceiroId = "TXC";
                            }

                            ModelContext.TitulosLancamentos.Add(debitoLancamento);
                        }

                        // The surcharge entry (type ACR) splits ValorAcrescimo by each title's
                        // share of ValorLiquido rather than of Valor. Example: ValorLiquido 100, a
                        // title of 60 and a surcharge of 5 give 3.00 for that title.
                        if (lancamento.ValorAcrescimo > 0)
                        {
                            //Lancamento Acrescimo
                            var acrescimoLancamento = new TituloFinanceiroLancamento();

                            acrescimoLancamento.CaixaId = lancamento.CaixaId;
                            acrescimoLancamento.DataLancamento = lancamento.DataLancamento;
                            acrescimoLancamento.DataMovimento = lancamento.DataMovimento;
                            acrescimoLancamento.DataPagamento = lancamento.DataPagamento;
                            acrescimoLancamento.EmpresaId = lancamento.EmpresaId;
                            acrescimoLancamento.Observacao = lancamento.Observacao;
                            acrescimoLancamento.OperadorCaixaId = lancamento.OperadorCaixaId;
                            acrescimoLancamento.TipoLancamentoFinanceiroId = "ACR";
                            acrescimoLancamento.UsuarioId = lancamento.UsuarioId;
                            acrescimoLancamento.TransacaoId = lancamento.TransacaoId;
                            acrescimoLancamento.Titulos = lancamento.Titulos.Select(x => new REL17_FIN03XFIN04() { TituloId = x.TituloId, Valor = Math.Round((x.Valor / lancamento.ValorLiquido) * lancamento.ValorAcrescimo, 2) }).ToList();
                            acrescimoLancamento.Valor = lancamento.ValorAcrescimo;

                            ModelContext.TitulosLancamentos.Add(acrescimoLancamento);
                        }

                        // The discount entry (type DES) splits ValorDesconto by each title's share
                        // of Valor, as the fee does. Example: Valor 80, titles of 60 and 20 and a
                        // discount of 8 give 6.00 and 2.00.
                        if (lancamento.ValorDesconto > 0)
                        {
                            //Lancamento Desconto
                            var descontoLancamento = new TituloFinanceiroLancamento();

                            descontoLancamento.CaixaId = lancamento.CaixaId;
                            descontoLancamento.DataLancamento = lancamento.DataLancamento;
                            descontoLancamento.DataMovimento = lancamento.DataMovimento;
                            descontoLancamento.DataPagamento = lancamento.DataPagamento;
                            descontoLancamento.EmpresaId = lancamento.EmpresaId;
                            descontoLancamento.Observacao = lancamento.Observacao;
                            descontoLancamento.OperadorCaixaId = lancamento.OperadorCaixaId;
                            descontoLancamento.TipoLancamentoFinanceiroId = "DES";
                            descontoLancamento.UsuarioId = lancamento.UsuarioId;
                            descontoLancamento.TransacaoId = lancamento.TransacaoId;
                            descontoLancamento.Titulos = lancamento.Titulos.Select(x => new REL17_FIN03XFIN04() { TituloId = x.TituloId, Valor = Math.Round((x.Valor / lancamento.Valor) * lancamento.ValorDesconto, 2) }).ToList();
                            descontoLancamento.Valor = lancamento.ValorDesconto;

                            ModelContext.TitulosLancamentos.Add(descontoLancamento);
                        }

                        ModelContext.SaveChanges();
                    }

                    // With the entry stored, title balances are updated first; then CMP entries go
                    // to CompensacaoFinanceira and all others to HandleTransacao with the current
                    // user, both on the shared ModelContext.
                    using (var mRepo = new FinanceiroRepository(ModelContext))
                    {
                        mRepo.UpdateSaldoTitulo(lancamento.Id, lancamento.TransacaoId);

                        if (lancamento.TipoLancamentoFinanceiroId == "CMP")
                            mRepo.CompensacaoFinanceira(lancamento.TransacaoId, lancamento);
                        else
                            transaRepo.HandleTransacao(lancamento.TransacaoId, lancamento.Id.ToString(), UserId.ToString());
                    }

                    ModelContext.SaveChanges();

                    // Runs after the SaveChanges above so the updates it issues see the stored
                    // entry and the balances just written.
                    AtualizaSaldoStatusTitulos(lancamento);

                    // When the entry is tied to a cash box, the stored procedure regenerates that
                    // box's treasury entries for every operator ('%') with Force set.
                    if (lancamento.CaixaId.HasValue)
                    {
                        var param = new DynamicParameters();
                        param.Add("@CaixaId", lancamento.CaixaId);
                        param.Add("@OperadorId", "%");
                        param.Add("@Force", true);

                        ExecuteSqlCommand("sp_caixatesouraria_geralancamentos", CommandType.StoredProcedure, param);
                    }

                    // Commits only a transaction this call started.
                    if (currentTransaction)
                        transaction.Commit();

                    return true;
                }
                catch (DbEntityValidationException e)
                {
                    var errors = e.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
                    var fullErrorMessage = string.Join("\n", errors);

                    // Rollback is likewise left to the opener when the transaction was inherited;
                    // every failure is rethrown as a plain Exception, so the original exception
                    // type is not kept.
                    if (currentTransaction && transaction != null)
                        transaction.Rollback();

                    throw new Exception(fullErrorMessage);
                }
                catch (DbUpdateException e)
                {
                    if (currentTransaction && transaction != null)
                        transaction.Rollback();

                    throw new Exception(e.FullMessageException());
                }
                catch (Exception e)
                {
                    if (currentTransaction && transaction != null)
                        transaction.Rollback();

                    throw new Exception(e.FullMessageException());
                }
            }

            // Reached when the guard at the top is not met; true is returned without any change.
            return true;
        }

        /// <summary>
        /// Sends cheques to collection or takes them back. Adding sets situation B, DataCobranca to
        /// the entry's payment date and the collector entity. Removing clears both and restores D
        /// if the cheque had been returned, else A. Each title is saved as soon as it changes, so
        /// an unknown id later in the list leaves earlier ones saved.
        /// </summary>
        public bool CobrancaCheques(TituloFinanceiroLancamento lancamento, bool remover)
        {
            foreach (var item in lancamento.Titulos)
            {
                var titulo = ModelContext.TitulosFinanceiros.Include("DocumentoFinanceiroInfo").FirstOrDefault(t => t.Id == item.TituloId)
                             ?? throw new Exception($"Título id {item.TituloId} não localizado!");

                titulo.Situacao = remover ? titulo.DataDevolvido != null ? "D" : "A" : "B";
                titulo.DataCobranca = remover ? null : lancamento.DataPagamento;
                titulo.DocumentoFinanceiroInfo.EntidadeCobradorId = remover ? null : lancamento.EntidadeCobradorId;

                ModelContext.Entry(titulo).State = EntityState.Modified;
                ModelContext.SaveChanges();
            }

            return true;
        }

        /// <summary>
        /// Puts cheques into custody (situation S, custody date and the entry's ContaId as custody
        /// account) or takes them out (situation A, both cleared); like CobrancaCheques it saves
        /// per title and throws on an unknown id.
        /// </summary>
        public bool CustodiaCheques(TituloFinanceiroLancamento lancamento, bool remover)
        {
            foreach (var item in lancamento.Titulos)
            {
                var titulo = ModelContext.TitulosFinanceiros.Include("DocumentoFinanceiroInfo").FirstOrDefault(t => t.Id == item.TituloId)
                             ?? throw new Exception($"Título id {item.TituloId} não localizado!");

                titulo.Situacao = remover ? "A" : "S";
                titulo.DataCustodia = remover ? null : lancamento.DataPagamento;
                titulo.DocumentoFinanceiroInfo.ContaCorrenteCustodiaId = remover ? null : (int?)lancamento.ContaId;

                ModelContext.Entry(titulo).State = EntityState.Modified;
                ModelContext.SaveChanges();
            }

            return true;
        }

        /// <summary>
        /// Clears blocked cheque movements such as those GetChequesBloqueados lists. Each
        /// movement's date and compensation date become DataMovimento and its situation is set to
        /// CMP, and the title it refers to gets the same payment date. All updates share one
        /// transaction; a failure is logged, rolled back and rethrown unchanged.
        /// </summary>
        public bool DesbloquearCheques(List<DesbloquearCheque> titulos)
        {
            using (var transaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    foreach (var item in titulos)
                    {
                        // FN_GetOrigemPart(..., 2) takes the title part of the movement's origin
                        // id, the same part GetChequesBloqueados joins to the link row's title id.
                        ExecuteSqlCommand($@"UPDATE fin03_titulos SET fin03_datapagamento = '{item.DataMovimento.ToSqlDateString()}' WHERE fin03_id = (SELECT dbo.FN_GetOrigemPart(fm.fin09_origemid, 2) FROM fin09_movimentacoescc fm WHERE fm.fin09_id = {item.Id}) ");

                        ExecuteSqlCommand($@"UPDATE fin09_movimentacoescc SET fin09_data = '{item.DataMovimento.ToSqlDateString()}' ,fin09_dataCompensacao = '{item.DataMovimento.ToSqlDateString()}' ,fin09_situacao = 'CMP' 
                                            WHERE fin09_id = {item.Id} ");
                    }

                    transaction.Commit();
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                    transaction.Rollback();
                    throw;
                }
            }

            return false;
        }

        /// <summary>
        /// Records the return of cheques. Each title becomes D with a return date and no payment
        /// date, and an outgoing CMP movement for its net value is added to the item's account.
        /// Every live payment entry of the title is marked reversed and its movements set to CMP.
        /// </summary>
        public bool DevolucaoCheques(TituloFinanceiroLancamento lancamento)
        {
            var observacao = string.Empty;

            if (lancamento.Observacao != null)
                observacao += lancamento.Observacao;

            foreach (var item in lancamento.Titulos)
            {
                var titulo = ModelContext.TitulosFinanceiros.Include("DocumentoFinanceiroInfo").FirstOrDefault(t => t.Id == item.TituloId)
                             ?? throw new Exception($"Título id {item.TituloId} não localizado!");

                titulo.Situacao = "D";
                titulo.DataDevolvido = lancamento.DataPagamento ?? DateTime.Now;
                titulo.DataPagamento = null;

                ModelContext.Entry(titulo).State = EntityState.Modified;

                // The observation keeps growing across titles, so each movement's history carries
                // the text of every cheque handled before it. Example: observation 'X' with titles
                // 1 and 2 gives 'X | ...(ID: 1)' for the first and 'X | ...(ID: 1) | ...(ID: 2)'
                // for the second.
                if (!string.IsNullOrEmpty(observacao)) observacao += " | ";

                observacao += $"DEVOLUÇÃO DE CHEQUE Nº {titulo.DocumentoFinanceiroInfo.Numero} (ID: {item.TituloId})";

                // item.ContaId must be set or .Value throws; the movement is tagged with origin
                // REC-BXA and the title id as OrigemId.
                ModelContext.MovimentacoesCCs.Add(new MovimentacaoCC
                {
                    ContaCorrenteId = item.ContaId.Value,
                    Data = lancamento.DataPagamento ?? DateTime.Now,
                    DataCompensacao = lancamento.DataPagamento ?? DateTime.Now,
                    DocumentoFinanceiroId = "CHQ",
                    EmpresaId = titulo.EmpresaId,
                    Historico = observacao,
                    Origem = "REC-BXA",
                    OrigemId = item.TituloId.ToString(),
                    Situacao = "CMP",
                    Tipo = "S",
                    UsuarioEstornoId = UserId,
                    Valor = item.ValorLiquido
                });


                // Only entries not yet reversed are touched; their account movements are found by
                // the origin id 'lancamento-titulo' built from the link row.
                foreach (var ut in ModelContext.REL17_FIN03XFIN04.Include("Lancamento").Where(l => l.TituloId == titulo.Id))
                {
                    if (!ut.Lancamento.Estornado)
                    {
                        ut.Lancamento.DataEstorno = DateTime.Now;
                        ut.Lancamento.Estornado = true;
                        ut.Lancamento.UsuarioEstornoId = UserId;

                        ModelContext.Entry(ut).State = EntityState.Modified;

                        ExecuteSqlCommand($@"UPDATE fm SET fm.fin09_situacao = 'CMP' 
                                                FROM fin09_movimentacoescc fm 
                                                    WHERE fm.fin09_origemid = '{ut.LancamentoId}-{ut.TituloId}' ");

                    }
                }

                // Saved per title, so titles already handled stay saved if a later one fails.
                ModelContext.SaveChanges();
            }

            return true;
        }

        /// <summary>
        /// Builds a zip of the remittance files behind the given titles. ids is a comma list of
        /// numbers, and long.Parse throws on any other token. Titles without a remittance are
        /// skipped; with no match an empty zip is still returned.
        /// </summary>
        public byte[] DownloadFilesRemessa(string empresaId, string ids)
        {
            var tituloIds = ids.Split(",").Select(a => long.Parse(a));

            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipFile())
                {
                    var titulosRemessa = ModelContext.TitulosFinanceiros.Where(a => tituloIds.Contains(a.Id));

                    if (titulosRemessa.Any())
                    {
                        var idsRemessas = titulosRemessa.Where(a => a.RemessaId != null).Select(a => a.RemessaId).ToList();
                        if (idsRemessas != null)
                        {
                            foreach (var rem in ModelContext.TituloFinanceiroRemessa.Where(a => idsRemessas.Contains(a.Id)))
                            {
                                // Several titles can share one remittance; a remittance whose name
                                // is already contained in an entry's file name is not added again.
                                var zipFile = zip.Entries.FirstOrDefault(a => a.FileName.Contains(rem.Nome));

                                if (zipFile == null)
                                {
                                    // A stored file is first read as compressed Base64; if that
                                    // fails it is decoded as plain Base64.
                                    try
                                    {
                                        zip.AddEntry(rem.Nome, rem.ArquivoRemessa.DecompressFromBase64());
                                    }
                                    catch (Exception)
                                    {
                                        zip.AddEntry(rem.Nome, Convert.FromBase64String(rem.ArquivoRemessa));
                                    }
                                }
                            }
                        }
                    }

                    zip.Save(stream);

                    return stream.ToArray();
                }
            }
        }

        /// <summary>
        /// Reverses every live payment entry of the given titles (a comma list of ids). A null or
        /// empty list does nothing and still returns true. Reversal is refused when any entry's
        /// cash box has already been reconciled.
        /// </summary>
        public bool EstornarTitulos(string titulosids)
        {
            if (!string.IsNullOrEmpty(titulosids))
            {
                // The filter on lac.fin04_estornado drops titles without entries despite the LEFT
                // JOINs, so only existing non-reversed entries come back, one row per entry
                // through the GROUP BY.
                var sql = @"SELECT lac.fin04_id Id
                                        ,lac.fin05_id CaixaId
                                        ,lac.sis06_id TransacaoId
                                        ,fc.seg02_id_conciliacao ConciliacaoId
                                        ,fc.fin05_datahoraconciliacao DataHoraConciliacao 
                                    FROM dbo.fin03_titulos tit 
                                        LEFT JOIN dbo.rel17_fin03xfin04 r17 ON r17.fin03_id = tit.fin03_id 
                                        LEFT JOIN dbo.fin04_tituloslancamentos lac ON lac.fin04_id = r17.fin04_id 
                                        LEFT JOIN dbo.fin05_caixas fc ON fc.fin05_id = lac.fin05_id
                                    WHERE tit.fin03_id IN @Ids AND lac.fin04_estornado = 0
                                GROUP BY lac.fin04_id ,lac.sis06_id ,lac.fin05_id ,fc.seg02_id_conciliacao,fc.fin05_datahoraconciliacao";

                var lancamentos = Query<TituloFinanceiroLancamento>(sql, new { Ids = titulosids.Split(',') }).ToList();

                // A reconciliation user or timestamp on any involved cash box stops the whole
                // batch before anything changes.
                if (lancamentos.Any(l => l.ConciliacaoId.HasValue || l.DataHoraConciliacao.HasValue))
                    throw new InvalidOperationException("Não é possível realizar o estorno do(s) título(s), o caixa onde a baixa foi realizada já foi conciliado.\n\nPor favor, entre em contato com o responsável, ou com o suporte do sistema, para verificar a melhor forma de prosseguir.");

                if (lancamentos.Count > 0)
                    EstornarLancamentosTitulos(lancamentos);

                ModelContext.SaveChanges();
            }

            return true;
        }

        /// <summary>
        /// Undoes reconciliation for titles whose Situacao is C: each is reset to A with its
        /// conciliation fields cleared, and its document info likewise. If a cash-box entry (fin25)
        /// points at that document info, the title, document info and cash-box entry are deleted;
        /// otherwise the payment conference fields in dvs03 are cleared.
        /// </summary>
        public bool EstornarConciliacaoTitulos(List<TituloFinanceiro> titulos)
        {
            using (var transaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    foreach (var titulo in titulos)
                    {
                        // The situation check uses the object passed in, not the stored row.
                        if (titulo.Situacao != "C")
                            continue;

                        ExecuteSqlCommand($@"UPDATE dbo.fin03_titulos SET fin03_situacao = 'A',fin03_dataconciliacao = NULL ,seg02_conciliacaoid = NULL WHERE fin03_id = {titulo.Id} ");

                        var docFin = ModelContext.QueryFirstOrDefault<long?>($@"SELECT a.fin10_id AS Id FROM [fin03_titulos] AS a WHERE (a.fin03_id = '{titulo.Id}')");

                        if (docFin.HasValue)
                        {
                            ExecuteSqlCommand($@"UPDATE dbo.fin10_documentofinanceiroinfo SET fin10_dataconciliacao = NULL ,seg02_usuarioconciliacaoid = NULL WHERE fin10_id = {docFin.Value} ");

                            var caixaLancamentoId = ModelContext.QueryFirstOrDefault<long?>($@"SELECT a.fin25_id AS Id FROM [fin25_caixas-lancamentos] AS a WHERE (a.fin10_id = '{docFin.Value}')");

                            if (caixaLancamentoId.HasValue)
                            {
                                ModelContext.ExecuteSqlCommand($@"DELETE FROM [fin03_titulos] WHERE fin03_id = {titulo.Id}");

                                ModelContext.ExecuteSqlCommand($@"DELETE FROM [fin10_documentofinanceiroinfo] WHERE fin10_id = {docFin.Value}");

                                ModelContext.ExecuteSqlCommand($@"DELETE FROM [fin25_caixas-lancamentos] WHERE fin25_id = {caixaLancamentoId.Value}");
                            }
                            else
                            {
                                ModelContext.ExecuteSqlCommand($@"UPDATE dvs03_pagamentos SET dvs03_conferenciadata = NULL ,seg02_conferenciausuario = NULL WHERE fin10_id = {docFin.Value}");
                            }
                        }
                    }

                    ModelContext.SaveChanges();
                    transaction.Commit();

                    return true;
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    throw new Exception(e.FullMessageException());
                }
            }
        }

        /// <summary>
        /// Reverses payment entries and their side effects in one transaction. HandleTransacao runs
        /// with the reversal flag and factoring consolidation is reset. The '(PAGO POR:' history
        /// suffix added by AtualizaSaldoStatusTitulos is removed, then bank balances and the
        /// treasury cash box are refreshed. Failures are rolled back, logged and rethrown as plain
        /// Exception.
        /// </summary>
        public bool EstornarLancamentosTitulos(List<TituloFinanceiroLancamento> lancamentos)
        {
            using (var transaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    foreach (var lancamento in lancamentos)
                    {
                        transacaoRepos.HandleTransacao(lancamento.TransacaoId, lancamento.Id.ToString(), UserId.ToString(), true);

                    }

                    // Flushes tracked changes from HandleTransacao before the raw SQL below reads
                    // and updates the same rows.
                    ModelContext.SaveChanges();

                    // ATUALIZAR INFORMAÇÕES DOS TITULOS
                    var lancamentosId = string.Join(",", lancamentos.Select(l => l.Id));

                    // STRING_AGG builds a comma list of the affected title ids for the IN clause
                    // of the history update.
                    var sql = $@"SELECT STRING_AGG (CAST(rf.fin03_id AS VARCHAR(20)), ',') FROM dbo.rel17_fin03xfin04 rf WHERE rf.fin04_id IN ({lancamentosId})";

                    var ids = QueryFirstOrDefault<string>(sql);

                    ExecuteSqlCommand($@"UPDATE dbo.fin10_documentofinanceiroinfo SET fin10_factoryconsolidado = 0 WHERE fin10_id IN(SELECT ft.fin10_id FROM dbo.fin03_titulos ft INNER JOIN dbo.rel17_fin03xfin04 rf ON rf.fin03_id = ft.fin03_id WHERE rf.fin04_id IN ({lancamentosId}));");

                    // SUBSTRING from position 0 keeps everything before the first '(PAGO POR:',
                    // including the space before it. Example: 'VENDA 10 (PAGO POR: 1 - ANA)' has
                    // the marker at position 10, and SUBSTRING(..., 0, 10) returns 'VENDA 10 '.
                    // Histories without the marker are excluded by the CHARINDEX condition.
                    ExecuteSqlCommand($@"UPDATE fin03_titulos SET fin03_historico = SUBSTRING(fin03_historico, 0, CHARINDEX ('(PAGO POR:', fin03_historico)) WHERE fin03_id IN ({ids})AND CHARINDEX ('(PAGO POR:', fin03_historico) > 0;");

                    // For each bank account behind the affected titles, the earliest and latest
                    // entry dates bound the balance refresh. Example: entries on the 2nd and the
                    // 5th for account 3 refresh account 3 from the 2nd to the 5th.
                    var sql2 = $@"SELECT fd.fin07_id CCid, MIN (CAST (ftL.fin04_datalancamento AS DATE)) DataInicial, MAX (CAST (ftL.fin04_datalancamento AS DATE)) DataFinal 
	                                FROM dbo.fin03_titulos ft 
	                                INNER JOIN dbo.rel17_fin03xfin04 rf ON rf.fin03_id = ft.fin03_id 
	                                INNER JOIN dbo.fin04_tituloslancamentos ftL ON ftL.fin04_id = rf.fin04_id 
	                                INNER JOIN dbo.fin10_documentofinanceiroinfo fd ON fd.fin10_id = ft.fin10_id 
	                                WHERE rf.fin04_id IN ({lancamentosId}) GROUP BY fd.fin07_id;";

                    var ccs = Query<(int, DateTime, DateTime)>(sql2);

                    if (ccs.Any())
                    {
                        using (var ccRepo = new ContasCorrentesRepository(ModelContext))
                        {
                            foreach (var cc in ccs)
                            {
                                ccRepo.AtualizaSaldo(cc.Item1, cc.Item2, cc.Item3);
                            }
                        }
                    }

                    // ATUALIZA SALDO TESOURARIA SE O(S) LANÇAMENTO(S) ESTIVER(EM) CAIXA ATRELADO
                    foreach (var cId in lancamentos.Select(l => l.CaixaId).Distinct())
                    {
                        // Each distinct cash box is regenerated once, with the same call
                        // AddLancamento makes; entries without a box are skipped.
                        if (cId.HasValue)
                        {
                            var paramCx = new DynamicParameters();
                            paramCx.Add("@CaixaId", cId);
                            paramCx.Add("@OperadorId", "%");
                            paramCx.Add("@Force", true);

                            ExecuteSqlCommand("sp_caixatesouraria_geralancamentos", CommandType.StoredProcedure, paramCx);
                        }
                    }

                    transaction.Commit();

                    return true;
                }
                catch (DbEntityValidationException e)
                {
                    transaction.Rollback();
                    var errors = e.EntityValidationErrors.SelectMany(x => x.ValidationErrors).Select(x => x.ErrorMessage);
                    var fullErrorMessage = string.Join("\n", errors);
                    Logger.Error(fullErrorMessage);

                    throw new Exception(fullErrorMessage);
                }
                catch (DbUpdateException e)
                {
                    transaction.Rollback();
                    Logger.Error(e);
                    throw new Exception(e.FullMessageException());
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    Logger.Error(e);
                    throw new Exception(e.FullMessageException());
                }
            }
        }

        /// <summary>
        /// Undoes a factoring remittance. Every document info with that remittance code loses its
        /// factoring fields and consolidation flag, and its title returns to situation A with no
        /// factoring date. A document info without a title throws, and the whole remittance is
        /// rolled back.
        /// </summary>
        public bool EstornarFactoryCheques(string remessa)
        {
            using (var transaction = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    var docs = ModelContext.FinanceiroDocumentosInfo.Where(d => d.RemessaFactory == remessa)
                        ?? throw new Exception("Remessa não localizada!");

                    foreach (var doc in docs)
                    {
                        doc.FactoryConsolidado = false;
                        doc.FactoryId = null;
                        doc.RemessaFactory = null;
                        doc.TaxaFactory = null;
                        doc.TipoJurosFactory = null;
                        doc.ValorFactory = null;

                        ModelContext.Entry(doc).State = EntityState.Modified;

                        // Each document info must have a title; the first match is the one
                        // updated.
                        var tt = ModelContext.TitulosFinanceiros.FirstOrDefault(t => t.DocumentoFinanceiroInfoId == doc.Id)
                                 ?? throw new Exception("Remessa sem título vinculado!");

                        tt.DataFactory = null;
                        tt.Situacao = "A";


                        ModelContext.Entry(tt).State = EntityState.Modified;
                    }

                    ModelContext.SaveChanges();
                    transaction.Commit();

                    return true;
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    Logger.Error(e);
                    throw new Exception(e.FullMessageException());
                }
            }
        }

        /// <summary>
        /// Sends cheques to factoring or takes them back. One remittance code, 'FAC' plus the
        /// current timestamp, is shared by all titles in a call. GetRemessasFactory,
        /// GetRemessasFactoryDetalhes and EstornarFactoryCheques group and search by that code.
        /// </summary>
        public bool FactoryCheques(TituloFinanceiroLancamento lancamento, bool remover)
        {
            var remessa = $"FAC{DateTime.Now:yyyyMMddTHHmmss}";

            foreach (var item in lancamento.Titulos)
            {
                var tituloInfo = ModelContext.TitulosFinanceiros.Include("DocumentoFinanceiroInfo").FirstOrDefault(t => t.Id == item.TituloId)
                                 ?? throw new Exception($"Título id {item.TituloId} não localizado!");

                // Days between payment and due date; the cast needs both dates set. The sign is
                // dropped below. Example: payment on the 1st and due on the 31st of the same month
                // give -30, stored as 30; Convert.ToInt16 caps the value at 32767.
                var qtddias = ((TimeSpan)(lancamento.DataPagamento - item.DataVencimento)).TotalDays;

                tituloInfo.DataFactory = remover ? null : lancamento.DataPagamento;
                tituloInfo.Situacao = remover ? "A" : "F";

                tituloInfo.DocumentoFinanceiroInfo.DiasFactory = remover ? null : (int?)Convert.ToInt16(Math.Abs(qtddias));
                tituloInfo.DocumentoFinanceiroInfo.FactoryId = remover ? null : lancamento.EntidadeFactoryId;
                tituloInfo.DocumentoFinanceiroInfo.RemessaFactory = remover ? null : remessa;
                tituloInfo.DocumentoFinanceiroInfo.TaxaFactory = remover ? null : (decimal?)lancamento.TaxaFactory;
                tituloInfo.DocumentoFinanceiroInfo.TipoJurosFactory = remover ? null : lancamento.TipoJurosFactory;

                // The assignment also overwrites the caller's item.Valor with its ValorLiquido,
                // and that net value becomes the factoring value; when removing, item is left
                // unchanged.
                tituloInfo.DocumentoFinanceiroInfo.ValorFactory = remover ? null : (decimal?)(item.Valor = item.ValorLiquido);

                ModelContext.Entry(tituloInfo).State = EntityState.Modified;
                ModelContext.SaveChanges();
            }

            return true;
        }

        /// <summary>
        /// Produces the boleto PDF for one title. SQL Server assembles the title and its document
        /// info as JSON, and the model is completed with the account's boleto data, the beneficiary
        /// (the company) and the payer (the client). TitulosService then renders it. Returns null
        /// when no title is found.
        /// </summary>
        public List<byte[]> GetBoleto(string id)
        {
            // The document info is embedded as a nested JSON object through JSON_QUERY over
            // FinanceiroDocumentoInfo's SQL, so the deserialized title already has
            // DocumentoFinanceiroInfo filled.
            var sql = $@"SELECT
                                ft.fin03_id Id,
                                ft.fin03_datalancamento DataLancamento,
                                ft.fin03_datavencimento DataVencimento,
                                JSON_QUERY(({FinanceiroDocumentoInfo.GetSqlQuery(false, null)}WHERE fd.fin10_id = ft.fin10_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) DocumentoFinanceiroInfo,
                                ft.ent01_empresaid EmpresaId,
                                ft.ent01_entidadeid EntidadeId,
                                ft.fin03_historico Historico,
                                ft.fin03_numero Numero,
                                ft.fin03_valor Valor
                            FROM fin03_titulos ft  
                            WHERE ft.fin03_id = @Id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";
            // SQL Server can return FOR JSON output split across several rows, so the pieces are
            // joined before deserializing.
            var jsonString = Query<string>(sql, new { Id = id });

            if (jsonString != null)
            {
                // Deserializar a parte JSON
                var titulo = Json.Deserializejson<FenteDex.BaseModels.Financeiro.TituloFinanceiro>(string.Join("", jsonString));

                if (titulo != null)
                {
                    if (titulo.DocumentoFinanceiroInfo.ContaCorrenteId.HasValue)
                    {
                        // These helper repositories are created without ModelContext, so they do
                        // not share this repository's context or transaction.
                        using (var contasCorrentes = new ContasCorrentesRepository())
                            titulo.BoletoConta = contasCorrentes.BoletoInfo(titulo.DocumentoFinanceiroInfo.ContaCorrenteId.Value);
                    }

                    using (var empresaRepo = new EmpresaRepository())
                    {
                        titulo.BoletoBeneficiario = empresaRepo.GetEntidadeSimplificada(titulo.EmpresaId);
                    }
                    //Cliente
                    if (titulo.EntidadeId.HasValue)
                    {
                        using (var cliRepo = new ClientesRepository())
                        {
                            titulo.BoletoPagador = cliRepo.GetEntidadeSimplificada(titulo.EntidadeId.Value);
                        } 
                    }

                   // GeraPdf takes a list; here it holds only this title.
                   return new TitulosService().GeraPdf(new List<FenteDex.BaseModels.Financeiro.TituloFinanceiro>() { titulo });
                }
            }

            return null;
        }

        /// <summary>
        /// Lists cheque movements still blocked (BLQ) on a bank account and not removed from the
        /// cash box, with the cheque's bank data, an issuer description and the net value; the Id
        /// of each row is the movement id DesbloquearCheques expects.
        /// </summary>
        public object GetChequesBloqueados(long contaId)
        {
            // The movement's origin parts join back to the payment entry (part 1) and to its link
            // row for the title (part 2). The issuer prefers the title's entity, then the entry's
            // nominal, then the emitter fields, with 'NAO INFORMADO' for a missing name.
            // ValorLiquido falls back to gross when 0, and CodigoVenda is only filled for SAI-
            // transactions.
            var sql = $@"SELECT fm.fin09_id Id
                                ,0 Selecionado
                                ,fd.fin10_banco Banco
                                ,fd.fin10_agencia Agencia
                                ,fd.fin10_numero ChequeNumero
                                ,fd.fin10_conta Conta
                                ,fd.fin07_id ContaId                                
                                ,IIF(ft.sis06_id LIKE 'SAI-%', di.dvs01_codigo, '') CodigoVenda
                                ,fm.fin09_data DataMovimento
                                ,CASE
                                    WHEN tt.ent01_entidadeid IS NOT NULL THEN
                                        CONCAT(dbo.FN_MaskCpfCnpj(ee.ent01_codigo), ' - ', ee.ent01_nome)
                                    WHEN en.ent10_codigo IS NOT NULL THEN
                                        CONCAT(dbo.FN_MaskCpfCnpj(en.ent10_codigo), ' - ', en.ent10_nome)
                                    ELSE CONCAT(
                                    IIF(fd.fin10_emitentecodigo IS NULL OR fd.fin10_emitentecodigo = '',
                                        '',
                                    CONCAT(fd.fin10_emitentecodigo, ' - ')),
                                    IIF(fd.fin10_emitentenome IS NULL OR fd.fin10_emitentenome = ''  ,
                                    'NAO INFORMADO'  ,
                                        fd.fin10_emitentenome)  )
                                END AS EntidadeDescricao
                                ,tt.fin03_id TituloId
                                ,fm.fin09_valor Valor
                                ,CASE 
	                                WHEN tt.fin03_valorLiquido = 0 THEN tt.fin03_valor ELSE tt.fin03_valorLiquido
                                END AS ValorLiquido
                                FROM fin09_movimentacoescc fm 
                                    INNER JOIN fin04_tituloslancamentos ft ON ft.fin04_id = dbo.FN_GetOrigemPart(fm.fin09_origemid, 1) 
                                    INNER JOIN rel17_fin03xfin04 rf ON rf.fin04_id = ft.fin04_id AND rf.fin03_id = dbo.FN_GetOrigemPart(fm.fin09_origemid, 2) 
                                    INNER JOIN fin03_titulos tt ON tt.fin03_id = rf.fin03_id 
                                    INNER JOIN fin10_documentofinanceiroinfo fd ON fd.fin10_id = tt.fin10_id 
                                    LEFT JOIN dbo.ent01_entidades ee ON ee.ent01_id = tt.ent01_entidadeid 
                                    LEFT JOIN dbo.ent10_nominais en ON en.ent10_id = ft.ent10_id
                                    LEFT JOIN dbo.dvs03_pagamentos dp ON dp.fin10_id = fd.fin10_id
                                    LEFT JOIN dbo.dvs01_informacoes di ON di.dvs01_id = dp.dvs01_id AND dp.dvs03_removidocaixa = 0
                                WHERE fm.fin07_id = {contaId} AND fm.fin09_situacao = 'BLQ' 
                                    AND fm.fin09_removidocaixa = 0 AND tt.fin03_removidocaixa = 0 AND fm.aux10_id = 'CHQ';";

            return Query<dynamic>(sql).Distinct().ToList();
        }

        /// <summary>
        /// Returns the client's principal e-mail and WhatsApp phones for the company's receivable
        /// invoices (REC, FAT) among the given ids; a client with several matching phones yields
        /// one row per phone.
        /// </summary>
        public object GetDadosFaturaEmailZap(string empresaId, string ids)
        {
            var sql = @"SELECT 
                                ce.cad04_endereco Email ,
                                tl.cad03_numero Telefone

                                 FROM  fin03_titulos ft

                                INNER JOIN ent01_entidades cl ON cl.ent01_id = ft.ent01_entidadeid
                                INNER JOIN ent01_entidades eE ON eE.ent01_id = ft.ent01_empresaid
                                LEFT JOIN cad04_emails ce ON ce.ent01_id = cl.ent01_id AND ce.cad04_principal = 1
                                LEFT JOIN cad03_telefones tl ON tl.ent01_id = cl.ent01_id AND tl.cad03_whatsapp = 1
                                WHERE ft.ent01_empresaid = @EmpresaId AND ft.fin03_tipooperacao = 'REC' AND ft.aux10_id = 'FAT'
                                AND ft.fin03_id IN @Ids";

            return Query(sql, new { EmpresaId = empresaId, Ids = ids.Split(',') }).ToList();
        }

        /// <summary>
        /// Bank, agency and account of the entity's most recent cheque by launch date, or null when
        /// it has none.
        /// </summary>
        public object GetDadosUltimoChequeEmitido(string entidadeId)
        {
            var param = new { EntidadeId = entidadeId };
            var sql = @"SELECT TOP 1
                              fd.fin10_agencia Agencia
                             ,fd.fin10_banco BancoId
                             ,fd.fin10_conta Conta
                            FROM dbo.fin03_titulos tt
                            INNER JOIN dbo.fin10_documentofinanceiroinfo fd ON fd.fin10_id = tt.fin10_id
                            WHERE tt.ent01_entidadeid = @EntidadeId AND tt.aux10_id = 'CHQ' ORDER BY tt.fin03_datalancamento DESC;";

            return QueryFirstOrDefault<dynamic>(sql, param);
        }

        /// <summary>
        /// Launch date of the title paying a sale; with no match the default DateTime value is
        /// returned.
        /// </summary>
        public DateTime GetDataTituloByVendaId(long vendaId)
        {
            var sql = $@"SELECT ft.fin03_datalancamento FROM dbo.dvs01_informacoes di 
                            INNER JOIN dbo.dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id 
                            INNER JOIN dbo.fin03_titulos ft ON ft.fin10_id = dp.fin10_id
                                WHERE di.dvs01_id = {vendaId} ";

            return QueryFirstOrDefault<DateTime>(sql);
        }

        /// <summary>
        /// Factoring details of one cheque. TipoJurosFactory 'S' reads SIMPLES and any other value,
        /// null included, reads COMPOSTO; the inner join on the factory entity makes cheques
        /// without a factory return null.
        /// </summary>
        public object GetDetalhesFactoryCheque(long tituloId)
        {
            var sql = $@"SELECT ft.fin03_id Id
                                ,ft.fin10_id DocFinId
                                ,FORMAT(ft.fin03_datafactory, 'dd/MM/yyyy HH:mm') DataFactory
                                ,dbo.FN_MaskCpfCnpj(ee.ent01_codigo) EntidadeFactoryCodigo
                                ,fd.ent01_factoryid FactoryId
                                ,ee.ent01_nome EntidadeFactoryNome
                                ,fd.fin10_taxafactory TaxaFactory
                                ,IIF(fd.fin10_tipojurosfactory = 'S', 'SIMPLES', 'COMPOSTO') TipoJurosFactory
                                ,fd.fin10_remessafactory RemessaFactory
                                ,ft.fin03_valor ValorCheque
                                ,fd.fin10_valorfactory ValorFactory
                                FROM fin03_titulos ft  
                                    INNER JOIN fin10_documentofinanceiroinfo fd ON fd.fin10_id = ft.fin10_id 
                                    INNER JOIN ent01_entidades ee ON ee.ent01_id = fd.ent01_factoryid 
                            WHERE ft.fin03_id = {tituloId} ";

            return QueryFirstOrDefault<dynamic>(sql);
        }

        /// <summary>
        /// Lists payment entries of the company's titles whose document type is in tipo; auxiliar
        /// is appended to the SQL text as given, so it has to bring its own leading AND.
        /// </summary>
        public IList<TituloFinanceiroList> GetDetalhesLancamentosPorDocumento(string empresaid, string tipo, string auxiliar = "")
        {
            var sql = $@"SELECT rel17.fin03_id AS Id ,rel17.fin04_id AS LancamentoId ,fl.tip06_id AS TipoLancamentoId ,tl.tip06_descricao AS TipoLancamento ,fl.fin04_datalancamento AS DataLancamento ,fl.fin04_datamovimento AS DataMovimento ,fl.fin04_taxa AS Taxa ,fl.fin04_valor AS Valor ,fl.fin04_estornado AS Estornado 
                    FROM rel17_fin03xfin04 rel17 
                        INNER JOIN fin04_tituloslancamentos fl ON fl.fin04_id = rel17.fin04_id 
                        INNER JOIN tip06_lancamentosfinanceiros tl ON tl.tip06_id = fl.tip06_id 
                        INNER JOIN fin03_titulos tt ON tt.fin03_id = rel17.fin03_id 
                    WHERE fl.ent01_empresaid = @EmpresaId AND tt.aux10_id IN @Tipos ";

            if (!string.IsNullOrEmpty(auxiliar))
                sql += auxiliar;

            // tipo is a comma list such as 'CHQ','TEF'; each code goes as an item of @Tipos.
            var tipos = tipo.Split(',').Select(t => t.Trim().Trim('\'')).ToList();
            return Query<TituloFinanceiroList>(sql, new { EmpresaId = empresaid, Tipos = tipos }).ToList();
        }

        /// <summary>
        /// Movement detail for one payment entry, one row per linked title. AcrescimoDesconto is
        /// the gap between gross and net minus the title's live TRC entries. Example: Valor 100,
        /// ValorLiquido 110 and TRC entries of 4 give 6. The inner joins on cash box and operator
        /// return nothing for entries without them.
        /// </summary>
        public object GetDetalheMovimentoTitulo(long lancamentoId)
        {
            var sql = $@"SELECT   tl.fin04_id Id
                                ,ft.fin03_id TituloId
                                ,FORMAT(ft.fin03_datalancamento, 'dd/MM/yyyy') DataLancamento
                                ,FORMAT(ft.fin03_datapagamento, 'dd/MM/yyyy HH:mm') DataPagamento
                                ,FORMAT(ft.fin03_datavencimento, 'dd/MM/yyyy') DataVencimento
                                ,CONCAT(dbo.FN_MaskCpfCnpj(ee.ent01_codigo), ' - ', ee.ent01_nome) Entidade
                                ,ft.fin03_numero Numero
                                ,CONCAT(dbo.FN_MaskCpfCnpj(ec.ent01_codigo), ' - ', ec.ent01_nome) Operador
                                ,ad.aux10_descricao TipoDocumento
                                ,ft.fin03_valor Valor
                                ,(IIF(ft.fin03_valor > ft.fin03_valorliquido, ft.fin03_valor - ft.fin03_valorliquido, ft.fin03_valorliquido - ft.fin03_valor) - ISNULL(Agg.TotalTRC, 0)) AcrescimoDesconto
                                ,ft.fin03_valorliquido ValorLiquido
                                FROM dbo.fin03_titulos ft 
                                    INNER JOIN dbo.rel17_fin03xfin04 rf ON rf.fin03_id = ft.fin03_id 
                                    INNER JOIN dbo.fin04_tituloslancamentos tl ON tl.fin04_id = rf.fin04_id
                                    INNER JOIN dbo.fin05_caixas cx ON cx.fin05_id = tl.fin05_id 
                                    INNER JOIN dbo.ent01_entidades ee ON ee.ent01_id = ft.ent01_entidadeid 
                                    INNER JOIN dbo.ent01_entidades ec ON ec.ent01_id = tl.ent01_operadorcaixaid 
                                    INNER JOIN dbo.aux10_documentosfinanceiros ad ON ad.aux10_id = ft.aux10_id
                                    OUTER APPLY (
                                        SELECT SUM(CASE 
                                                       WHEN tt2.tip06_id <> 'TRC' AND tt2.tip06_id <> 'JUR' THEN rf2.rel17_valor 
                                                       ELSE 0 
                                                   END) AS TotalTitulo
                                             ,ISNULL(SUM(CASE 
                                                             WHEN tt2.tip06_id = 'TRC' THEN rf2.rel17_valor 
                                                             ELSE 0 
                                                         END), 0) AS TotalTRC
                                        FROM dbo.rel17_fin03xfin04 rf2
                                        INNER JOIN dbo.fin04_tituloslancamentos tt2 ON tt2.fin04_id = rf2.fin04_id
                                        WHERE rf2.fin03_id = ft.fin03_id AND tt2.fin04_estornado = 0
                                    ) AS Agg
                        WHERE tl.fin04_id = {lancamentoId} ";

            return Query<dynamic>(sql);
        }

        /// <summary>
        /// Titles of one payment entry. For card documents (CT) card data is returned, filtered by
        /// card when cartaoId is above 0; other types return entity and document names. Taxa is net
        /// minus gross, so a charged fee shows as a negative value.
        /// </summary>
        public List<DetalhesTituloLancamento> GetDetalhesTituloPorLancamento(long lancamentoId, string tipoDocumento, int? cartaoId = 0)
        {
            var param = new DynamicParameters();
            param.Add("@LancamentoId", lancamentoId);
            param.Add("@TipoDocumento", tipoDocumento);
            param.Add("@CartaoId", cartaoId);

            string sql;

            if (tipoDocumento == "CT")
            {
                sql = $@"
                            SELECT DISTINCT
                                ft.fin03_id AS Id,
                                fd.fin10_autorizacao AS Autorizacao,
                                fd.fin10_cartaonome AS CartaoNome,
                                ft.fin03_dataconciliacao AS DataConciliacao,
                                ft.fin03_datalancamento AS DataLancamento,
                                ft.fin03_datapagamento AS DataPagamento,
                                ft.fin03_datavencimento AS DataVencimento,
                                fd.fin10_nsu AS NSU,
                                ft.fin03_origemid AS OrigemId,
                                (ft.fin03_valorliquido - ft.fin03_valor) AS Taxa,
                                ft.sis06_id AS TransacaoId,
                                ft.fin03_valor AS Valor,
                                ft.fin03_valorliquido AS ValorLiquido
                            FROM 
                                dbo.fin03_titulos ft
                                INNER JOIN dbo.rel17_fin03xfin04 rf ON ft.fin03_id = rf.fin03_id
                                INNER JOIN dbo.fin10_documentofinanceiroinfo fd ON fd.fin10_id = ft.fin10_id
                                INNER JOIN dbo.fin08_cartoes fc ON fc.fin08_id = fd.fin08_id
                            WHERE 
                                rf.fin04_id = @LancamentoId AND fd.aux10_id = @TipoDocumento";

                // A null cartaoId compares as false here, so it behaves like 0 and no card filter
                // is added.
                if (cartaoId > 0)
                    sql += $" AND fd.fin08_id = @CartaoId";


                sql += " ORDER BY ft.fin03_id;";
            }
            else
            {
                sql = $@"
                            SELECT
                                ft.fin03_id AS Id,
                                ft.aux10_id AS DocumentoFinanceiroId,
                                ad.aux10_descricao AS DocumentoFinanceiroNome,
                                ft.fin03_datalancamento AS DataLancamento,
                                ft.fin03_datapagamento AS DataPagamento,
                                ft.fin03_datavencimento AS DataVencimento,
                                dbo.FN_MaskCpfCnpj(ee.ent01_codigo) AS EntidadeCodigo,
                                ee.ent01_nome AS EntidadeNome,
                                ft.fin03_numero AS Numero,
                                (ft.fin03_valorliquido - ft.fin03_valor) AS Taxa,
                                ft.fin03_valor AS Valor,
                                ft.fin03_valorliquido AS ValorLiquido
                            FROM 
                                dbo.fin03_titulos ft
                                INNER JOIN dbo.rel17_fin03xfin04 rf ON ft.fin03_id = rf.fin03_id
                                INNER JOIN dbo.aux10_documentosfinanceiros ad ON ad.aux10_id = ft.aux10_id
                                LEFT JOIN dbo.ent01_entidades ee ON ee.ent01_id = ft.ent01_entidadeid
                            WHERE 
                                rf.fin04_id = @LancamentoId
                            GROUP BY
                                ft.fin03_id, ft.aux10_id, ad.aux10_descricao, ft.fin03_datalancamento,
                                ft.fin03_datapagamento, ft.fin03_datavencimento, ft.fin03_numero,
                                ft.fin03_valor, ft.fin03_valorliquido, ee.ent01_codigo, ee.ent01_nome
                            ORDER BY 
                                ft.fin03_id;";
            }

            return Query<DetalhesTituloLancamento>(sql, param).ToList();
        }

        /// <summary>
        /// Collects printable proofs for a sale, reading only document types flagged as having one.
        /// CC payments get the reprint report PDF from the report server. Other types are added
        /// only when they have stored proof text, and then without a PDF.
        /// </summary>
        public List<(string tipoDoc, string comprovante, byte[] print)> GetDocsFinanceirosPorIdVenda(string idVenda)
        {
            var docs = new List<(string tipoDoc, string comprovante, byte[] print)>();

            var sql = @"SELECT dvi.dvs01_id AS IdVenda, fdf.aux10_id AS DocumentoFinanceiro, fdf.fin10_comprovante AS Comprovante, CAST(dfi.ent01_empresaid AS VARCHAR(MAX)) AS EmpresaId 
                            FROM dvs01_informacoes dvi 
                                INNER JOIN dfe01_informacoes dfi ON dvi.dfe01_id = dfi.dfe01_id 
                                INNER JOIN dfe06_pagamento dp ON dp.dfe01_id = dfi.dfe01_id 
                                INNER JOIN fin10_documentofinanceiroinfo fdf ON fdf.fin10_id = dp.fin10_id 
                                INNER JOIN aux10_documentosfinanceiros adf ON adf.aux10_id = dp.aux10_id 
                                    WHERE adf.aux10_possuicomprovante = 1 AND dfi.dfe01_id = @IdVenda;";

            foreach (var fin in Query<DocumentoInfo>(sql, new { IdVenda = idVenda }).ToList())
            {
                if (fin.DocumentoFinanceiro == "CC")
                    docs.Add((fin.DocumentoFinanceiro, fin.Comprovante,
                              PrintDocumentFinanSSRS(fin.EmpresaId, fin.ReportServerUrl, "RequisicaoReimpressao", fin.IdVenda.ToString())));


                if (fin.DocumentoFinanceiro != "CC" && !string.IsNullOrEmpty(fin.Comprovante))
                    docs.Add((fin.DocumentoFinanceiro, fin.Comprovante, null));
            }

            return docs;
        }

        public List<TituloNegociacao> GetNegociacaoInfo(string origemid)
        {
            var negociacoes = Query<TituloNegociacao>(
                @"SELECT b.fin16_id AS Id
                    , a.fin04_datapagamento AS DataPagamento
                    , b.fin10_id AS DocumentoInfoId
                    , CAST(0 AS FLOAT) AS Percentual
                    , c.aux10_tipopagamentodfe AS TipoPagamentoDFe
                    , b.fin16_valor AS ValorTotal
                    , ISNULL(d.fin10_autorizacao, '') AS Autorizacao
                    , ISNULL(d.fin10_nsu, '') AS NSU
                 , ISNULL(f.aux14_nome, '') AS CartaoBandeiraDFe
                    , ISNULL(e.fin08_nome, '') AS CartaoDescricao 
                    FROM fin04_tituloslancamentos a
	                        INNER JOIN [fin16_tituloslancamentos-negociacao] b ON a.fin04_id = b.fin04_id
	                        INNER JOIN aux10_documentosfinanceiros c ON b.aux10_id = c.aux10_id
	                        LEFT JOIN fin10_documentofinanceiroinfo d ON b.fin10_id = d.fin10_id
	                        LEFT JOIN fin08_cartoes e ON d.fin08_id = e.fin08_id
	                        LEFT JOIN aux14_bandeirasdfe f ON f.aux14_id = e.aux14_id
                    WHERE a.fin04_id = @OrigemId", new { OrigemId = origemid }
            ).ToList();

            if (negociacoes.Any())
            {
                // Percentual is each line's share of the entry's total. Example: lines of 60 and
                // 40 give 0.6 and 0.4.
                negociacoes.ForEach(a => a.Percentual = a.ValorTotal / negociacoes.Sum(b => b.ValorTotal));
            }
            return negociacoes;
        }

        /// <summary>
        /// Factoring remittances of the company not yet consolidated, one row per date, factory,
        /// remittance code and rate.
        /// </summary>
        public object GetRemessasFactory(string empresaId)
        {
            var sql = @"SELECT 0 Selecionado 
                                ,ft.fin03_datafactory DataHora 
                                ,CONCAT(dbo.FN_MaskCpfCnpj(ee.ent01_codigo), ' - ', ee.ent01_nome) Factory 
                                ,fd.fin10_remessafactory Remessa
                                ,fd.fin10_taxafactory Taxa
                                FROM fin10_documentofinanceiroinfo fd 
                                    INNER JOIN fin03_titulos ft ON ft.fin10_id = fd.fin10_id 
                                    INNER JOIN ent01_entidades ee ON ee.ent01_id = fd.ent01_factoryid 
                                WHERE ft.ent01_empresaid = @EmpresaId AND fd.fin10_remessafactory IS NOT NULL AND fd.fin10_factoryconsolidado = 0 
                                GROUP BY 
                                    ft.fin03_datafactory 
                                    ,CONCAT(dbo.FN_MaskCpfCnpj(ee.ent01_codigo), ' - ', ee.ent01_nome) 
                                    ,fd.fin10_remessafactory
                                    ,fd.fin10_taxafactory;";

            return Query<dynamic>(sql, new { EmpresaId = empresaId }).ToList();
        }

        /// <summary>
        /// Cheques in one factoring remittance; titles without an entity show 'NÃO IDENTIFICADO'.
        /// </summary>
        public object GetRemessasFactoryDetalhes(string remessaFactory)
        {
            var sql = @"SELECT ft.fin03_id Id
                                ,CONCAT(IIF(ee.ent01_codigo IS NOT NULL, CONCAT(dbo.FN_MaskCpfCnpj(ee.ent01_codigo), ' - '), ''), IIF(ee.ent01_nome IS NOT NULL, ee.ent01_nome, 'NÃO IDENTIFICADO')) Entidade
                                ,ft.fin03_datafactory DataFactory
                                ,ft.fin03_datavencimento DataVencimento
                                ,fd.fin10_banco Banco
                                ,fd.fin10_agencia Agencia
                                ,fd.fin10_conta Conta
                                ,fd.fin10_numero Cheque
                                ,fd.fin10_taxafactory TaxaFactory
                                ,fd.fin10_valorfactory ValorFactory
                                ,ft.fin03_valor Valor 
                                FROM fin10_documentofinanceiroinfo fd 
                                    INNER JOIN fin03_titulos ft ON ft.fin10_id = fd.fin10_id 
	                                LEFT JOIN ent01_entidades ee ON ee.ent01_id = ft.ent01_entidadeid 
                                WHERE fd.fin10_remessafactory = @RemessaFactory;";

            return Query<dynamic>(sql, new { RemessaFactory = remessaFactory }).ToList();
        }

        /// <summary>
        /// Account movements tied to an invoice number in the company, oldest first, with the
        /// client's name and masked document or 'NÃO INFORMADO'.
        /// </summary>
        public IEnumerable<DetalhesTituloLancamento> GetRequisicaoPorFaturaNumero(string empresaid, string numero)
        {
            var sql = @"SELECT fm.fin09_id Id
                                ,fd.fin10_assinaturadigital AssinaturaDigital
                                ,fm.fin09_data DataLancamento
                                ,fm.fin09_dataCompensacao DataPagamento
                                ,di.dfe01_id DfeId
                                ,fm.aux10_id DocumentoFinanceiroId
                                ,fm.fin10_id DocumentoFinanceiroInfoId
                                ,fm.fin09_historico Historico
                                ,CASE WHEN fd.ent01_id IS NOT NULL THEN CONCAT (UPPER (ee.ent01_nome),' (', dbo.FN_MaskCpfCnpj (ee.ent01_codigo),')') ELSE 'NÃO INFORMADO' END Cliente
                                ,fm.fin09_origemid AS OrigemId
                                ,fm.sis06_id AS TransacaoId
                                ,fm.fin09_valor Valor
                                FROM dbo.fin09_movimentacoescc fm
                                    INNER JOIN dbo.fin10_documentofinanceiroinfo fd ON fd.fin10_id = fm.fin10_id
                                    INNER JOIN dbo.fin03_titulos ft ON ft.fin03_numero = fm.fin09_fatura
                                    LEFT JOIN dbo.dfe01_informacoes di ON di.dfe01_id = ft.dfe01_id
                                    LEFT JOIN dbo.ent01_entidades ee ON ee.ent01_id = fd.ent01_id
                        WHERE fm.ent01_empresaid = @EmpresaId AND fm.fin09_fatura = @Numero
                        ORDER BY fm.fin09_data ";

            return Query<DetalhesTituloLancamento>(sql, new { EmpresaId = empresaid, Numero = numero });
        }

        //Lista de títulos para o histórico do cliente
        public IList<TituloFinanceiroList> GetTituloHistorico(string empresaid, string auxiliar)
        {
            // auxiliar holds '|'-separated parts: the first gives the operation type, of which
            // only the text before the first '-' is used, and the second the document type. More
            // than three parts throws; with fewer than two, reading the second part throws.
            // Example: 'REC-X|CHQ' gives REC and CHQ before RemoveSpecialChars.
            var splitfilter = auxiliar?.Split('|');

            if (splitfilter.Length > 3)
            {
                throw new Exception($"Parametro auxiliar inesperado. ({auxiliar})");
            }

            var tipoOperacao = splitfilter[0].Split('-')[0].RemoveSpecialChars();
            var tipoDocumento = splitfilter[1].RemoveSpecialChars();

            // An empty document type returns null rather than an empty list.
            if (string.IsNullOrEmpty(tipoDocumento))
                return null;

            string sql;
            // Document types containing TEF read the card view and match any of the
            // comma-separated types; other types match a single type in the general view.
            if (!tipoDocumento.Contains("TEF"))
            {
                sql = @"SELECT Id,Historico,Numero,TipoDocumentoId,TipoOperacao FROM View_List_TitulosFinanceiros 
                            WHERE EmpresaId = @EmpresaId AND TipoOperacao = @TipoOperacao AND TipoDocumentoId = @TipoDocumento ORDER BY Id";
            }
            else
            {
                sql = @"SELECT Id,Historico,Numero,TipoDocumentoId,TipoOperacao FROM View_List_TitulosFinanceiros_Cartoes 
                            WHERE EmpresaId = @EmpresaId AND TipoOperacao = @TipoOperacao AND TipoDocumentoId IN 
                                @TiposDocumento 
                                    ORDER BY Id";
            }


            return Query<TituloFinanceiroList>(sql, new { EmpresaId = empresaid, TipoOperacao = tipoOperacao, TipoDocumento = tipoDocumento, TiposDocumento = tipoDocumento.Split(',') }).ToList();
        }

        /// <summary>
        /// All entries of a title as a JSON array, ordered by the entry type's tip06_ordem.
        /// </summary>
        public IEnumerable<TituloFinanceiroLancamento> GetTituloLancamentosPorTituloId(long tituloId)
        {
            string sql = TituloFinanceiroLancamento.GetSqlQuery(true) +
                $"WHERE rf.fin03_id = {tituloId} " +
                "ORDER BY tl.tip06_ordem " +
                "FOR JSON PATH";

            return JsonQuery<IEnumerable<TituloFinanceiroLancamento>>(sql);
        }

        /// <summary>
        /// Title id for a document info id; 0 when none is found.
        /// </summary>
        public long GetTituloPorDocFinInfoId(long docFinInfoId)
        {
            var sql = $@"SELECT ft.fin03_id Id FROM dbo.fin03_titulos ft WHERE ft.fin10_id = {docFinInfoId}";
            return QueryFirstOrDefault<long>(sql);
        }

        /// <summary>
        /// Title number for a document info id; null when none is found.
        /// </summary>
        public string GetTituloNumeroPorDocFinInfoId(long docFinInfoId)
        {
            var sql = $@"SELECT ft.fin03_numero Numero FROM dbo.fin03_titulos ft WHERE ft.fin10_id = {docFinInfoId}";
            return QueryFirstOrDefault<string>(sql);
        }

        /// <summary>
        /// Fills boleto data for one title through FinanceiroRepository, which updates it by
        /// reference. A remittance is written only when both the boleto account and the payer are
        /// set; otherwise the missing account configuration is logged. Returns whether a remittance
        /// was generated.
        /// </summary>
        public bool GerarDadosBoletoRemessa(TituloFinanceiro tituloFinanceiro)
        {
            List<TituloFinanceiro> titulosCsv = new List<TituloFinanceiro>();

            using (var repo = new FinanceiroRepository(ModelContext))
            {
                repo.GerarDadosBoleto(ref tituloFinanceiro);

                if (tituloFinanceiro.BoletoConta != null && tituloFinanceiro.BoletoPagador != null)
                    titulosCsv.Add(tituloFinanceiro);

                if (titulosCsv.Any())
                    repo.GerarRemessaBoletos(titulosCsv);
                else
                    Logger.Info("Conta corrente não configurada para emitir boletos!\nContate o suporte");
            }

            return titulosCsv.Any();
        }

        /// <summary>
        /// Negativates cheques or undoes it. Negativation marks the title D with return date and
        /// alinea, may flag the entity as defaulting and blacklist it, blocks the client relation,
        /// reverses live entries and posts an outgoing MCC-AVS movement. Undoing sets Q, clears the
        /// flags and blacklist entry and deletes those movements. Each title is saved on its own.
        /// </summary>
        public bool NegativarCheques(TituloFinanceiroLancamento lancamento, bool negativar = true)
        {
            foreach (var item in lancamento.Titulos)
            {
                var titulo = ModelContext.TitulosFinanceiros.Include(nameof(Entidade)).Include("DocumentoFinanceiroInfo")
                                .FirstOrDefault(t => t.Id == item.TituloId)
                             ?? throw new Exception($"Título id {item.TituloId} não localizado!");

                // An alinea of 0 is replaced by 11, and the change stays on the passed entry for
                // the following titles.
                if (lancamento.AlineaId == 0)
                    lancamento.AlineaId = 11; // DE S S V

                // The return date is the entry's payment date, or the item's movement date when
                // that is null.
                titulo.DataDevolvido = negativar ? lancamento.DataPagamento ?? item.DataMovimento : (DateTime?)null;
                titulo.DocumentoFinanceiroInfo.AlineaDevolucaoChequeId = negativar ? lancamento.AlineaId : (int?)null;
                titulo.Situacao = negativar ? "D" : "Q";


                AlineaDevolucaoCheques alineaInfo = null;

                // The alinea row is read only when negativating, so on undo alineaInfo stays null
                // and the else branch below is the one that runs.
                if (negativar)
                    alineaInfo = ModelContext.AlineaDevolucaoCheques.FirstOrDefault(a => a.Id == lancamento.AlineaId);

                if (titulo.Entidade != null)
                {
                    if (alineaInfo != null)
                    {
                        // The entity is flagged and listed when the alinea itself lists defaulters
                        // or the caller marked the entry Inadimplente.
                        if (alineaInfo.ListaInadimplente || negativar && lancamento.Inadimplente)
                        {
                            titulo.Entidade.Inadimplente = true;

                            var listaNegra = new ListaNegra()
                            {
                                Cliente = true,
                                Codigo = titulo.Entidade.Codigo,
                                DataInclusao = DateTime.Now,
                                EntidadeId = titulo.Entidade.Id,
                                Motivo = $"NEGATIVAÇÃO DE CHEQUES - TITULO: {titulo.Numero} (ID: {titulo.Id} - ORIGEM: {titulo.OrigemId})",
                                Nome = titulo.Entidade.Nome,
                                TipoEntrada = "A",
                                UsuarioInclusaoId = UserId.Value
                            };

                            ModelContext.Entry(listaNegra).State = EntityState.Added;
                        }
                    }
                    else if (!negativar)
                    {
                        titulo.Entidade.Inadimplente = false;

                        // Undo closes the entity's first blacklist entry with removal date, exit
                        // type A and the current user; UserId must be set or .Value throws.
                        var listanegra = ModelContext.ListaNegra.FirstOrDefault(l => l.EntidadeId == titulo.Entidade.Id);

                        if (listanegra != null)
                        {
                            listanegra.DataRemocao = DateTime.Now;
                            listanegra.TipoSaida = "A";
                            listanegra.UsuarioRemocaoId = UserId.Value;

                            ModelContext.Entry(listanegra).State = EntityState.Modified;
                        }
                    }
                }

                ModelContext.Entry(titulo).State = EntityState.Modified;

                var cliente = ModelContext.REL01_ENT01XTIP01.FirstOrDefault(r => r.TipoId == "CLI" && r.EntidadeId == titulo.EntidadeId);

                if (cliente != null)
                {
                    // Negativation blocks the client unless the alinea exists and does not block
                    // new documents; undo unblocks in every case. Example: an alinea with
                    // BloqueiaRecebimentoNovosDocumentos false gives Bloqueado false even when
                    // negativating.
                    cliente.Bloqueado = negativar && (alineaInfo == null || alineaInfo.BloqueiaRecebimentoNovosDocumentos);
                    cliente.DataBloqueio = negativar ? DateTime.Now : (DateTime?)null;
                    cliente.UsuarioBloqueioId = negativar ? UserId : (Guid?)null;

                    ModelContext.Entry(cliente).State = EntityState.Modified;
                }

                // As in DevolucaoCheques, each live entry of the title is marked reversed and its
                // account movements are set to CMP.
                foreach (var ut in ModelContext.REL17_FIN03XFIN04.Include("Lancamento").Where(l => l.TituloId == titulo.Id))
                {
                    if (!ut.Lancamento.Estornado)
                    {
                        ut.Lancamento.DataEstorno = DateTime.Now;
                        ut.Lancamento.Estornado = true;
                        ut.Lancamento.UsuarioEstornoId = UserId;

                        ModelContext.Entry(ut).State = EntityState.Modified;

                        ExecuteSqlCommand($@"UPDATE fm SET fm.fin09_situacao = 'CMP' FROM fin09_movimentacoescc fm WHERE fm.fin09_origemid = '{ut.LancamentoId}-{ut.TituloId}' ");

                    }
                }

                // The movement's origin is 'titulo-conta', which the undo branch matches with LIKE
                // 'titulo-%' together with the history prefix.
                if (negativar)
                {
                    ModelContext.MovimentacoesCCs.Add(new MovimentacaoCC
                    {
                        ContaCorrenteId = item.ContaId.Value,
                        Data = lancamento.DataPagamento ?? DateTime.Now,
                        DocumentoFinanceiroId = "CHQ",
                        EmpresaId = lancamento.EmpresaId,
                        Historico = $"NEGATIVAÇÃO DE CHEQUES | TÍTULO ID: {item.TituloId}, CONTA ID: {item.ContaId.Value}, CHQ: {titulo?.DocumentoFinanceiroInfo?.Numero}",
                        Origem = "MCC-AVS",
                        OrigemId = $"{item.TituloId}-{item.ContaId.Value}",
                        Situacao = "CMP",
                        Tipo = "S",
                        Valor = item.ValorLiquido,
                        UsuarioEstornoId = UserId
                    });
                }
                else
                {
                    ExecuteSqlCommand($@"DELETE FROM fin09_movimentacoescc WHERE fin09_origemid LIKE '{titulo.Id}-%' AND fin09_historico LIKE 'NEGATIVAÇÃO DE CHEQUES%'; ");
                }

                ModelContext.SaveChanges();
            }

            return true;
        }

        /// <summary>
        /// Builds the OData list SQL for the view matching auxiliar and hands it to ToODataSource.
        /// A string without TEF, CHQ or FAT uses the general view. CHQ is checked before FAT, so
        /// only strings with TEF and neither of the others reach the card view.
        /// </summary>
        public ODataSource<TituloFinanceiroList> ODataList(ODataQueryOptions<TituloFinanceiroList> options, string empresaid, string auxiliar)
        {
            var splitfilter = auxiliar?.Split('|');

            string sql;

            if (!auxiliar.Contains("TEF") && !auxiliar.Contains("CHQ") && !auxiliar.Contains("FAT"))
            {
                sql = $@"SELECT Id, CodigoVenda, DataLancamento, DataVencimento, DataPagamento, EntidadeDescricao, EntidadeId, Historico, LancamentosEstornados, Numero, OrigemId, QuantidadeLancamentos 
                            , Situacao, SituacaoId , TipoBaixa , TipoDocumento, TipoDocumentoId, TipoOperacao, Transacao, Valor, (ValorAcrescimo - ValorDesconto) ValorAcrDesc, ValorLiquido, ValorPago 
                            , ValorSaldo , Remessa
                            FROM View_List_TitulosFinanceiros WHERE EmpresaId = '{empresaid}' ";
            }
            else if (auxiliar.Contains("CHQ"))
            {
                sql = $@"SELECT Id, Agencia, AlineaId, BancoId, CodigoVenda, Conta, ContaId , ContaCustodiaId , DataCobranca, DataCustodia, DataDevolvido, DataFactory, DataLancamento, DataVencimento, DataPagamento, DiasFactory
                            , EntidadeDescricao, EntidadeId, FactoryId, Historico, LancamentosEstornados, Numero, NumeroCheque, OrigemId, QuantidadeLancamentos , RemessaFactory , Situacao, SituacaoId 
                            , TaxaFactory , TipoBaixa , TipoDocumento, TipoDocumentoId, TipoJurosFactory , TipoOperacao, Transacao, Valor, ValorLiquido, ValorPago , ValorSaldo
                            FROM View_List_TitulosFinanceiros_Cheques WHERE EmpresaId = '{empresaid}' ";
            }
            else if (auxiliar.Contains("FAT"))
            {
                sql = $@"SELECT Id, DataLancamento, DataVencimento, DataPagamento, DFeId, EntidadeDescricao, EntidadeId, Historico, LancamentosEstornados, Numero, NumeroNF, OrigemId, QuantidadeLancamentos 
                        , Situacao, SituacaoId , TipoBaixa , TipoDocumento, TipoDocumentoId, TipoOperacao, Transacao, Valor, (ValorAcrescimo - ValorDesconto) ValorAcrDesc, ValorLiquido
                        , IIF (ValorSaldo = 0, ValorPago, (ValorPago - ValorDesconto + ValorAcrescimo)) ValorPago, ValorSaldo
                        FROM View_List_TitulosFinanceiros_Faturas WHERE EmpresaId = '{empresaid}' ";
            }
            else
            {
                sql = $@"SELECT Id, Autorizacao, CartaoId, Cartao, CodigoVenda, DataLancamento, DataVencimento, DataConciliacao, DataPagamento, Historico, LancamentosEstornados, NSU, OrigemId, QuantidadeLancamentos 
                        , Situacao, SituacaoId, TipoBaixa , TipoDocumentoId, TipoDocumento, TipoMovimento, TipoOperacao, Transacao, Valor, ValorLiquido, ValorTaxas , ValorSaldo
                        FROM View_List_TitulosFinanceiros_Cartoes WHERE EmpresaId = '{empresaid}' ";
            }


            // Each '|' part of auxiliar is appended as a raw condition joined by AND. Example:
            // "Situacao = 'A'|TipoOperacao = 'REC'" adds AND Situacao = 'A' AND TipoOperacao =
            // 'REC' after the company filter.
            if (splitfilter.Any())
            {
                //apenas as informações da query do odata como filtro
                sql += $@"AND {string.Join(" AND ", splitfilter)}";
            }


            return ToODataSource(sql, options);
        }

        /// <summary>
        /// Prepares, but does not send, the e-mail telling a client about an invoice. It checks the
        /// company's mail settings, loads the invoice with client and company data and the account
        /// movements it groups, then renders the HTML template. Returns null when no invoice
        /// matches or, with verificacadastro, when the client does not ask for invoice e-mails.
        /// </summary>
        public EnviarEmail PrepararEnvioEmailFatura(Guid empresaid, string faturaid, bool verificacadastro = false)
        {
            var emailInfo = GetEmpresaInfo(empresaid.ToString(), true);

            // Server type 0 needs only address and password; any other type also needs the client
            // id and secret.
            if (emailInfo.TipoServidorEmail == 0)
            {
                if (string.IsNullOrEmpty(emailInfo.EmailEndereco) || string.IsNullOrEmpty(emailInfo.EmailSenha))
                    throw new Exception("Parâmetros de e-mail da empresa não foram configurados!");
            }
            else
            {
                if (string.IsNullOrEmpty(emailInfo.EmailEndereco) || string.IsNullOrEmpty(emailInfo.EmailSenha) || string.IsNullOrEmpty(emailInfo.EmailClientSecret) || string.IsNullOrEmpty(emailInfo.EmailClientId))
                    throw new Exception("Parâmetros de e-mail da empresa não foram configurados!");
            }

            // validacao campo email

            if (!emailInfo.EmailEndereco.EmailIsValid())
                throw new Exception("E-mail da empresa é inválido!");


            var sql = $@"SELECT 
                             ft.fin03_id AS Id
                            ,FORMAT (ft.fin03_datalancamento, 'dd/MM/yyyy HH:mm') AS DataFatura
                            ,FORMAT (ft.fin03_datavencimento, 'dd/MM/yyyy HH:mm') AS DataVencimento
                            ,CONCAT (cl.ent01_matricula, ' - ', cl.ent01_nome, ' (', dbo.FN_MaskCpfCnpj (cl.ent01_codigo), ')') Destinatario
                            ,ce.cad04_endereco DestinatarioEmail
                            ,dbo.FN_MaskCpfCnpj (eE.ent01_codigo) EmpresaCnpj
                            ,CONCAT (eE.ent01_nome, ' (', eE.ent01_nomeFantasia, ')') EmpresaNome
                            ,ed.cad02_ie EmpresaIE
                            ,cl.ent01_id EntidadeId
                            ,ft.fin03_numero FaturaNumero
                            ,ft.fin03_origemid OrigemIds
                            ,ar.aux11_software SoftwareHouse
                            ,FORMAT (ft.fin03_valor, 'N2', 'pt-br') AS ValorFatura

                        FROM dbo.fin03_titulos ft
                        INNER JOIN ent01_entidades cl ON cl.ent01_id = ft.ent01_entidadeid
                        INNER JOIN ent01_entidades eE ON eE.ent01_id = ft.ent01_empresaid
                        INNER JOIN aux11_ramosdeatividade ar ON ar.aux11_id = eE.aux11_id
                        INNER JOIN cad02_enderecos ed ON ed.ent01_id = eE.ent01_id
                        LEFT JOIN cad04_emails ce ON ce.ent01_id = cl.ent01_id AND ce.cad04_principal = 1
                        WHERE ft.ent01_empresaid = '{empresaid}' AND ft.fin03_tipooperacao = 'REC' AND ft.aux10_id = 'FAT' ";

            if (verificacadastro)
            {
                sql += @"AND cl.ent01_exigirnotificacaofaturanoemail = 1 ";
            }

            // An all-digit faturaid is used as the title id, anything else as the invoice number,
            // which is sent as a parameter.
            if (faturaid.All(char.IsDigit))
            {
                sql += $@" AND ft.fin03_id = {faturaid}; ";
            }
            else
            {
                sql += @" AND ft.fin03_numero = @FaturaNumero; ";
            }

            var sqlDestino = QueryFirstOrDefault<FaturaEmail>(sql, new { FaturaNumero = faturaid });

            if (sqlDestino == null)
                return null;


            // OrigemIds is the comma list of movement ids stored on the invoice and is placed in
            // the IN clause as it is.
            var sqlContratados = $@"SELECT 
                                         fm.fin09_id AS Id
                                        ,fm.fin09_origemid NumeroDoc
                                        ,FORMAT (fm.fin09_data, 'dd/MM/yyyy') DataHoraEmissao
                                        ,fm.fin09_historico Historico
                                        ,FORMAT (fm.fin09_valor, 'N2', 'pt-br') AS Valor
                            FROM dbo.fin09_movimentacoescc fm
                            WHERE fm.ent01_empresaid = '{empresaid}' AND fm.fin09_id IN ({sqlDestino.OrigemIds})
                            ORDER BY fm.fin09_data;";

            sqlDestino.Documentos = Query<FaturaEmailDocumentos>(sqlContratados).ToList() ?? throw new Exception("Detalhes da fatura não foram localizados!");

            var mensagemEmail = EmailHtmlHelper.TemplateEmailFatura(sqlDestino);



            // The client's address is checked after the template is built; a missing address
            // throws rather than returning null.
            if (string.IsNullOrEmpty(sqlDestino.DestinatarioEmail))
            {
                throw new Exception($"Endereço de e-mail do cliente da fatura não foi configurado!");
            }

            // EmailSmtpPorta must have a value and UserId must be set, or .Value throws.
            var envioEmail = new EnviarEmail()
            {
                Assunto = $"{sqlDestino.EmpresaNome} [ Notificação de emissão de Fatura Nº {sqlDestino.FaturaNumero}]",
                Destinatario = sqlDestino.DestinatarioEmail,
                EmailJsonKey = emailInfo.EmailJsonKey,
                EmpresaId = empresaid.ToString(),
                Html = true,
                Mensagem = mensagemEmail,
                PortaBeltaDex = emailInfo.EmailSmtpPorta.Value,
                TipoEnvio = TipoEnvioEmail.Fatura.Value,
                TipoServidorEmail = (TipoServidorEmail)emailInfo.TipoServidorEmail,
                UsuarioId = UserId.Value.ToString()
            };

            return envioEmail;
        }

        /// <summary>
        /// Retorna o PDF do relatório financeiro informado.
        /// Parâmetro <paramref name="empresaId"/> é necessário para montar a Url do relatório.
        /// </summary>
        /// <param name="empresaId">Código da empresa.</param>
        /// <param name="reportServer">Url do servidor de relatórios.</param>
        /// <param name="controllerDocumento">Relatório a ser gerado.</param>
        /// <param name="idVenda">Código da venda.</param>
        /// <returns>PDF do relatório.</returns>
        /// <exception cref="Exception"></exception>
        public byte[] PrintDocumentFinanSSRS(string empresaId, string reportServer, string controllerDocumento, string idVenda)
        {
            string dbServerName = ModelContext.Database.Connection.DataSource;
            string dbName = ModelContext.Database.Connection.Database;

            // The report URL carries the current database server and name so the report reads the
            // same database as this context.
            string reportserver = $"{reportServer}/financeiro/{controllerDocumento}&ServerName={dbServerName}&DbName={dbName}&EmpresaId={empresaId}";

            if (string.IsNullOrEmpty(idVenda))
                throw new Exception("Id do Titulo em branco!");

            using (var webClient = new WebClient())
            {
                return webClient.DownloadData($"{reportserver}&IdVenda={idVenda}&rs:Format=PDF");
            }
        }

        /// <summary>
        /// Downloads one invoice report PDF per id, and for titles of type BB appends their boleto
        /// PDFs right after it, so each invoice is followed by its slips in the returned list.
        /// </summary>
        public List<byte[]> PrintPorRange(string empresaId, string ids, string reportServer)
        {
            string dbServerName = ModelContext.Database.Connection.DataSource;
            string dbName = ModelContext.Database.Connection.Database;

            string reportserver = $"{reportServer}/financeiro/fatura&ServerName={dbServerName}&DbName={dbName}&EmpresaId={empresaId}";           

            var faturaids = ids.Split(",");

            if (!faturaids.Any())
                throw new Exception($"Não foram encontrados registros para o período informado!");

            var printReport = new List<byte[]>();

            using (var webClient = new WebClient())
            {
                foreach (var faturaid in faturaids)
                {
                    var print = webClient.DownloadData($"{reportserver}&idfatura={faturaid}&rs:Format=PDF");
                    printReport.Add(print);

                    // The document type is read per id after that invoice's report has been
                    // downloaded.
                    var aux10_id = QueryFirstOrDefault<string>(@"SELECT aux10_id FROM fin03_titulos tt WHERE tt.fin03_id = @Id ", new { Id = faturaid });

                    if (aux10_id == "BB")
                    {
                        var boletos = GetBoleto(faturaid);

                        foreach (var boleto in boletos)
                            printReport.Add(boleto);
                    }

                }
            }

            return printReport;
        }

        /// <summary>
        /// Same invoice report for a single title; the report server address comes from the first
        /// system information row, and the PDF is returned as Base64 text.
        /// </summary>
        public string PrintDocumentFaturaPorId(string empresaId, string tituloId)
        {
            string dbServerName = ModelContext.Database.Connection.DataSource;
            string dbName = ModelContext.Database.Connection.Database;
            var hubSetup = ModelContext.InformacoesDoSistema.FirstOrDefault();
            var reportserver = $"{hubSetup.ReportServerUrl}/financeiro/fatura&ServerName={dbServerName}&DbName={dbName}&EmpresaId={empresaId}";

            if (string.IsNullOrEmpty(tituloId))
                throw new Exception("Id do Titulo em branco!");

            using (var webClient = new WebClient())
            {
                return webClient.DownloadData($"{reportserver}&idfatura={tituloId}&rs:Format=PDF").ToBase64String();
            }
        }

        /// <summary>
        /// Moves the launch date of the title paying a sale to the given day, dropping the time.
        /// With no matching title tituloId is 0 and the update targets id 0; true is returned in
        /// every case.
        /// </summary>
        public bool SetDataTituloByVendaId(long vendaId, DateTime novaData)
        {
            var sql = $@"SELECT ft.fin03_id FROM dbo.dvs01_informacoes di 
                            INNER JOIN dbo.dvs03_pagamentos dp ON dp.dvs01_id = di.dvs01_id 
                            INNER JOIN dbo.fin03_titulos ft ON ft.fin10_id = dp.fin10_id 
                                WHERE di.dvs01_id = {vendaId} ";

            var tituloId = QueryFirstOrDefault<long>(sql);

            var updateData = $@"UPDATE fin03_titulos SET fin03_datalancamento = '{novaData:yyyy-MM-dd}' WHERE fin03_id = {tituloId} ";

            ExecuteSqlCommand(updateData);

            return true;
        }

        public bool VerificaNumeroCheque(Guid empresaId, string agencia, string banco, string conta, string numero)
        {
            var sql = @"SELECT fd.fin10_id
                                    ,fd.fin10_agencia
                                    ,fd.fin10_banco
                                    ,fd.fin10_numero
                                    ,fd.fin10_conta
                                    ,fd.aux10_id
                                FROM fin10_documentofinanceiroinfo fd
                                WHERE     fd.aux10_id = 'CHQ'
                                    AND fd.fin10_agencia = @Agencia
                                    AND fd.fin10_banco = @Banco
                                    AND fd.fin10_conta = @Conta
                                    AND fd.fin10_numero = @Numero; ";

            // Null inputs are compared as empty strings; any stored cheque with the same agency,
            // bank, account and number makes the result true.
            var query = QueryFirstOrDefault<dynamic>(sql, new { Agencia = agencia ?? string.Empty, Banco = banco ?? string.Empty, Conta = conta ?? string.Empty, Numero = numero ?? string.Empty });

            return query != null;
        }

        /// <summary>
        /// Background-job check of a company's overdue invoices: open FAT titles past due and not
        /// yet verified are blacklisted or appended to the entity's open entry when the entity's
        /// ent01_naoadicionarlistanegra column reads true. Every title found is then marked
        /// verified, so each is handled once. Runs in one transaction; a failure rolls back and
        /// rethrows.
        /// </summary>
        public bool VerificacaoTitulosVencidos(PerformContext context, string empresaid)
        {
            using (var transacao = ModelContext.Database.BeginTransaction())
            {
                try
                {
                    var sqlTitulos = @"SELECT  tt.fin03_id Id
                                        ,tt.ent01_entidadeid EntidadeId
                                        ,tt.fin03_numero Numero
                                        ,tt.fin03_origemid OrigemId
                                        ,ee.ent01_codigo Codigo
                                        ,ee.ent01_nome Nome
                                    FROM dbo.fin03_titulos tt
                                        LEFT JOIN dbo.ent01_entidades ee ON ee.ent01_id = tt.ent01_entidadeid
                                    WHERE tt.fin03_datavencimento < GETDATE() AND tt.fin03_situacao = 'A'
                                        AND tt.aux10_id = 'FAT' AND tt.fin03_verificado = 0 AND tt.ent01_empresaid = @EmpresaId";

                    var queryTitulos = Query<(long Id, Guid? EntidadeId, string Numero, string OrigemId, string Codigo, string Nome)>(sqlTitulos, new { EmpresaId = empresaid });

                    foreach (var titulo in queryTitulos)
                    {
                        if (titulo.EntidadeId.HasValue)
                        {
                            // Reads the entity's ent01_naoadicionarlistanegra flag; only a true
                            // value leads to the blacklist update below.
                            var sql = $@"SELECT ee.ent01_naoadicionarlistanegra FROM ent01_entidades ee WHERE ee.ent01_id = '{titulo.EntidadeId.Value}' ";
                            var entAddListaNegra = QueryFirstOrDefault<bool>(sql);

                            if (entAddListaNegra)
                            {
                                var sql2 = $@"SELECT ln.sis19_id Id,ln.sis19_motivo Motivo 
                                            FROM sis19_listanegra ln WHERE ln.ent01_id = '{titulo.EntidadeId.Value}' 
                                                AND ln.sis19_dataremocao IS NULL ";

                                var listaNeg = QueryFirstOrDefault<ListaNegra>(sql2);

                                var motivo = $"NEGATIVAÇÃO DE FATURA EM ATRASO - TITULO: {titulo.Numero} (ID: {titulo.Id} - ORIGEM: {titulo.OrigemId})";

                                // An open blacklist entry (no removal date) gets the new reason
                                // appended after ' | '; otherwise a new entry with entry type A is
                                // inserted, with code, reason and name sent as parameters.
                                if (listaNeg != null)
                                {
                                    listaNeg.Motivo = $"{listaNeg.Motivo} | {motivo}";
                                    var sql3 = $@"UPDATE sis19_listanegra SET sis19_motivo = @Motivo WHERE sis19_id = {listaNeg.Id}";

                                    var param3 = new DynamicParameters();
                                    param3.Add("@Motivo", listaNeg.Motivo);

                                    ExecuteSqlCommand(sql3, CommandType.Text, param3);
                                }
                                else
                                {
                                    // The inserting user is UserId, or RootId when no user is set.
                                    var sql4 = $@"INSERT INTO sis19_listanegra (
                                                        sis19_codigo
                                                        ,sis19_datainclusao
                                                        ,ent01_id
                                                        ,sis19_motivo
                                                        ,sis19_nome
                                                        ,seg02_usuarioinclusaoid
                                                        ,sis19_tipoentrada
                                                        )
                                                    VALUES (
                                                        @Codigo
                                                        ,GETDATE()
                                                        ,'{titulo.EntidadeId.Value}'
                                                        ,@Motivo
                                                        ,@Nome
                                                        ,'{(UserId.HasValue ? UserId : RootId)}'
                                                        ,'A'
                                                        )";

                                    var param4 = new DynamicParameters();
                                    param4.Add("@Codigo", titulo.Codigo ?? string.Empty);
                                    param4.Add("@Motivo", motivo);
                                    param4.Add("@Nome", titulo.Nome ?? string.Empty);

                                    ExecuteSqlCommand(sql4, CommandType.Text, param4);
                                }
                            }
                        }

                        // Marked verified whether or not the entity was listed, so the title is
                        // not picked up again by the next run.
                        var sql5 = $@"UPDATE fin03_titulos SET fin03_verificado = 1 WHERE fin03_id = {titulo.Id}";

                        ExecuteSqlCommand(sql5);
                    }

                    transacao.Commit();
                    return true;
                }
                catch
                {
                    transacao.Rollback();
                    throw;
                }
            }
        }


    }
}
