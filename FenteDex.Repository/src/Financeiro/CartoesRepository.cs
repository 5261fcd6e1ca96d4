/*
 * Stores and queries payment cards (Cartao) and reconciles card-processor statement files against
 * the financial titles already recorded. An import starts in GerarDadosArquivoImportacaoCartao. It
 * reads a CSV or fixed-width TXT file laid out by a ParametroImportacaoCartao and turns each line,
 * or each installment, into an ImportacaoCartaoDetalhes. LocalizarMovimentacaoCartaoSistema then
 * tries to match that detail to an existing title and flags each match as in processing, so no
 * later line can claim the same title; the import clears those flags before reading.
 * ConciliarCartaoExtrato then applies the details in one transaction: it inserts titles for
 * unmatched lines, updates matched ones, adjusts sale payments and rebuilds the
 * pending-reconciliation table. The other members build combos, totals and movement lists from raw
 * SQL run through the base query helpers, and the helper repositories they create share the base
 * ModelContext.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web.Http.OData.Query;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Extensions;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Combos;
using FenteDex.BaseModels.Financeiro.List;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.BaseModels.Sistema;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.Entity.Infrastructure;

namespace FenteDex.Repository.Financeiro
{
    /// <summary>
    /// Several methods create TitulosFinanceirosRepository or CaixasVendasRepository with
    /// base.ModelContext. Their work therefore runs on the same context and, inside
    /// ConciliarCartaoExtrato, inside the same database transaction.
    /// </summary>
    public class CartoesRepository : RepositoryBase<Cartao>
    {
        public CartoesRepository() : base(null)
        {
        }

        public CartoesRepository(ModelDb modelcontext = null) : base(modelcontext)
        {
        }

        /// <summary>
        /// Saves the card. When that save reports a changed ContaCorrenteId, it also moves the bank
        /// account on the card's financial documents whose titles are not in situation 'Q'.
        /// </summary>
        public override object AddOrUpdate(Cartao entity)
        {
            // Square brackets in the name become parentheses, so 'VISA [CREDITO]' is stored as
            // 'VISA (CREDITO)'. AdicionarAssociarThroughDVs applies the same replacement before
            // looking cards up by name, so both sides compare like with like.
            entity.Nome = entity.Nome.Replace('[', '(').Replace(']', ')');
            base.AddOrUpdate(entity);
            // This check reads the changes recorded by base.AddOrUpdate, so the base save has to
            // run before it.
            if (base.EntitiesChanged.Any(x => x.Field == "ContaCorrenteId"))
            {
                // The derived table l lists the document ids of this card whose titles are outside
                // situation 'Q', and the outer UPDATE joins on it. Documents whose titles are in
                // 'Q' keep the account they had.
                string query = "UPDATE fin10_documentofinanceiroinfo SET " +
                    $"fin07_id = {entity.ContaCorrenteId} " +
                    "FROM (SELECT fd.fin10_id Id FROM fin10_documentofinanceiroinfo fd " +
                    "INNER JOIN fin03_titulos ft ON ft.fin10_id = fd.fin10_id " +
                    "WHERE ft.fin03_situacao <> 'Q' " +
                    $"AND fd.fin08_id = {entity.Id}) l " +
                    $"WHERE fin10_id = l.Id;";
                base.ExecuteSqlCommand(query);
            }
            return entity;
        }

        /// <summary>
        /// Deletion is refused once any FinanceiroDocumentoInfo references the card. An id that
        /// finds no card skips the check and goes straight to base.Delete.
        /// </summary>
        public override bool Delete(string id)
        {
            Cartao cartao = base.Find(id);
            if (cartao != null)
            {
                if (base.ModelContext.FinanceiroDocumentosInfo.Any(c => c.CartaoId == cartao.Id))
                {
                    throw new Exception("Não é possível excluir cartão com movimentação!");
                }
            }
            return base.Delete(id);
        }

        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            return this.SearchTyped(empresaid, keyValues);
        }

        /// <summary>
        /// Only the first key value is used, and it must parse as a long, otherwise long.Parse
        /// throws. FOR JSON PATH with WITHOUT_ARRAY_WRAPPER makes SQL Server return one JSON object
        /// instead of an array, and JsonQuery builds the Cartao from it.
        /// </summary>
        public override Cartao SearchTyped(Guid? empresaid, params object[] keyValues)
        {
            long id = long.Parse(keyValues[0].ToString());

            string sql = Cartao.GetSqlQuery() + " WHERE " +
                         $"fc.fin08_id = {id} " +
                          "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";
            return base.JsonQuery<Cartao>(sql);
        }

        /// <summary>
        /// Saves a title created during reconciliation, optionally posts a compensation entry for
        /// it, and records a box entry when its document carries a box id. Any failure deletes the
        /// fin03_titulos row by the title's Id before rethrowing, so no half-linked title is left
        /// behind. ConciliarCartaoExtrato calls it with compensar false and stores the returned Id
        /// as the detail's new Id.
        /// </summary>
        private long AdicionarAssociacaoCartaoExtrato(TituloFinanceiro documento, bool compensar = false)
        {
            try
            {
                // The nested repository shares base.ModelContext, so its saves and the box entry
                // below run on one context and inside any transaction the caller opened.
                using (TitulosFinanceirosRepository repository = new TitulosFinanceirosRepository(base.ModelContext))
                {
                    repository.AddOrUpdate(documento);
                    if (compensar)
                    {
                        // The compensation entry links the whole net value to this one title. The
                        // entry's Valor and ValorLiquido copy the title's gross and net, and its
                        // dates come from the title.
                        TituloFinanceiroLancamento lancamento = new TituloFinanceiroLancamento
                        {
                            DataLancamento = documento.DataLancamento,
                            DataMovimento = documento.DataLancamento,
                            DataPagamento = documento.DataPagamento,
                            EmpresaId = documento.EmpresaId,
                            Estornado = false,
                            Observacao = documento.Historico,
                            TipoLancamentoFinanceiroId = "CMP",
                            Titulos = new List<REL17_FIN03XFIN04>()
                            {
                                    new REL17_FIN03XFIN04()
                                    {
                                        TituloId = documento.Id,
                                        Valor = documento.ValorLiquido,
                                    }
                            },
                            TransacaoId = "CON-CAT",
                            UsuarioId = documento.UsuarioId,
                            Valor = documento.Valor,
                            ValorLiquido = documento.ValorLiquido
                        };
                        repository.AddLancamento(lancamento);
                    }

                    // A box entry is added only when CaixaId is set and non-zero. OperadorId.Value
                    // below then has to be present; a null operator throws and ends in the general
                    // catch, which removes the title.
                    if (documento.DocumentoFinanceiroInfo.CaixaId != null && documento.DocumentoFinanceiroInfo.CaixaId != 0)
                    {
                        CaixaVendaLancamento lanc = new CaixaVendaLancamento
                        {
                            CaixaId = documento.DocumentoFinanceiroInfo.CaixaId.Value,
                            CheckData = DateTime.Now,
                            CheckUsuario = base.UserId,
                            Data = documento.DataLancamento,
                            Descricao = "ASSOCIAÇÃO MANUAL DE CARTAO VIA CONCILIAÇÃO",
                            DocumentoFinanceiroId = "CT",
                            DocumentoFinanceiroInfoId = documento.DocumentoFinanceiroInfoId,
                            OperadorId = documento.OperadorId.Value,
                            TipoId = "DFE",
                            TransacaoId = "CXA-LNC",
                            Valor = documento.Valor,
                            Negociacao = new List<FinanceiroNegociacao>()
                        };
                        lanc.Negociacao.Add(new FinanceiroNegociacao
                        {
                            DocumentoFinanceiroId = "CT",
                            DocumentoFinanceiroInfoId = documento.DocumentoFinanceiroInfoId,
                            ImprimeRecibo = false,
                            Valor = documento.Valor
                        });
                        // The box entry and its negotiation line are marked Added and saved
                        // together, in a SaveChanges separate from the title save above.
                        base.ModelContext.Entry(lanc).State = EntityState.Added;
                        base.ModelContext.SaveChanges();
                    }
                    return documento.Id;
                }
            }
            catch (DbEntityValidationException ex)
            {
                // Cleanup runs as raw SQL on the title Id. The validation messages of every
                // failing entity are then joined one per line, logged and rethrown as a plain
                // Exception.
                base.ExecuteSqlCommand("DELETE FROM fin03_titulos WHERE fin03_id = @Id", CommandType.Text, new { documento.Id });
                var errorMessages = (from x in ex.EntityValidationErrors
                                     from y in x.ValidationErrors
                                     select y.ErrorMessage);

                var fullErrorMessage = string.Join("\n", errorMessages);
                base.Logger.Error(fullErrorMessage);
                throw new Exception(fullErrorMessage);
            }
            catch (DbUpdateException ex)
            {
                // Update failures get the same cleanup, and the message comes from
                // FullMessageException on the database exception.
                base.ExecuteSqlCommand("DELETE FROM fin03_titulos WHERE fin03_id = @Id", CommandType.Text, new { documento.Id });
                base.Logger.Error(ex);
                throw new Exception(ex.FullMessageException());
            }
            catch (Exception ex)
            {
                // Any other failure gets the same cleanup and is reported behind a prefix naming
                // the card association, followed by the full exception message.
                base.ExecuteSqlCommand("DELETE FROM fin03_titulos WHERE fin03_id = @Id", CommandType.Text, new { documento.Id });
                base.Logger.Error(ex);
                throw new Exception("Não foi possível realizar a associação do cartão.\nErro: " + ex.FullMessageException());
            }
        }

        /// <summary>
        /// Pushes a difference between the statement and the register into the sale's payment
        /// records, then recomputes the box totals. ConciliarCartaoExtrato calls it only when the
        /// detail has a CaixaId and a non-zero ValorDiferencaCaixa. A negative difference lowers
        /// the sale's change total; a positive one goes into its 'DH' payment.
        /// </summary>
        private void AtualizaInformacoesCaixaConciliacao(ImportacaoCartaoDetalhes cartaoConciliado, TituloFinanceiro titulo)
        {
            // The sale payment is found through the title's financial document. Without one, the
            // method throws before any SQL runs.
            DVPagamento pag = base.ModelContext.DVPagamentos.FirstOrDefault(d => d.DocumentoFinanceiroInfoId == titulo.DocumentoFinanceiroInfoId)
                              ?? throw new Exception($"Documento de pagamento '{titulo.DocumentoFinanceiroInfoId}' não localizado!");

            // Writes the statement's gross value into dvs03_valor for the row selected by the
            // WHERE clause, which combines the payment id, sale, conference date, conference user
            // and 'CT' conditions.
            string query = "UPDATE dbo.dvs03_pagamentos SET " +
                          $"dvs03_valor = {cartaoConciliado.ValorBruto.ToSql()} " +
                          $"WHERE dvs03_id = {pag.Id} " +
                          $"AND dvs01_id = {pag.InformacaoId} " +
                          $"AND dvs03_conferenciadata = '{DateTime.Now:yyyy-MM-dd HH:mm:ss}' " +
                          $"AND seg02_conferenciausuario = '{titulo.UsuarioId}' " +
                           "AND aux10_id = 'CT' ";
            //Atualiza o documento principal
            base.ExecuteSqlCommand(query);
            //Atualiza os totais do caixa
            if (cartaoConciliado.ValorDiferencaCaixa < decimal.Zero)
            {
                // For a negative difference, the sale's current change total is read and the
                // difference is added to it. Example: a change total of 10.00 with a difference of
                // -2.50 stores 7.50.
                query = "SELECT dt.dvs06_totaltroco FROM dvs06_totais dt WHERE " +
                        $"dt.dvs01_id = {pag.InformacaoId} ";
                decimal totalTroco = base.QueryFirstOrDefault<decimal>(query);

                query = "UPDATE dbo.dvs06_totais SET " +
                       $"dvs06_totaltroco = {(totalTroco + cartaoConciliado.ValorDiferencaCaixa).ToSql()} " +
                       $"WHERE dvs01_id = {pag.InformacaoId}";
                base.ExecuteSqlCommand(query);
            }
            else
            {
                // The next payment number is the sale's highest dvs03_id plus one, so rows 1 and 2
                // give 3. It is used only if a new 'DH' row has to be inserted.
                query = "SELECT TOP(1) dp.dvs03_id + 1 FROM dvs03_pagamentos dp WHERE " +
                        $"dp.dvs01_id = {pag.InformacaoId} " +
                        "ORDER BY dp.dvs03_id DESC";
                int pagId = base.QueryFirstOrDefault<int>(query);

                //Faço a avaliação para saber se tem algum documento financeiro, caso haja e seja dinheiro apenas somo o valor a diferença
                query = "SELECT * FROM dvs03_pagamentos WHERE " +
                        $"dvs01_id = {pag.InformacaoId} " +
                        "AND aux10_id = 'DH'";
                // An existing 'DH' payment absorbs the difference: 50.00 with a difference of 3.00
                // becomes 53.00.
                DVPagamento dhPag = base.QueryFirstOrDefault<DVPagamento>(query);

                if (dhPag != null)
                {
                    decimal vlDh = dhPag.Valor + cartaoConciliado.ValorDiferencaCaixa;
                    query = "UPDATE dvs03_pagamentos SET " +
                           $"dvs03_valor = {vlDh.ToSql()} " +
                           $"WHERE dvs01_id = {pag.InformacaoId} " +
                            "AND aux10_id = 'DH'";
                    base.ExecuteSqlCommand(query);
                }
                else
                {
                    // Without a 'DH' payment, a new one is inserted for the difference. It is tied
                    // to the title's financial document and stamped with the current time and the
                    // title's user as conference data.
                    query = "INSERT INTO dvs03_pagamentos (dvs01_id " +
                            ",dvs03_id " +
                            ",aux10_id " +
                            ",fin10_id" +
                            ",dvs03_imprimerecibo" +
                            ",dvs03_conferenciadata" +
                            ",seg02_conferenciausuario" +
                            ",dvs03_valor) VALUES " +
                           $"({pag.InformacaoId} " +
                           $",{pagId} " +
                            ",'DH' " +
                           $",{titulo.DocumentoFinanceiroInfoId}" +
                            ",0" +
                           $",'{DateTime.Now:yyyy-MM-dd HH:mm:ss}'" +
                           $",'{titulo.UsuarioId}'" +
                           $",{cartaoConciliado.ValorDiferencaCaixa.ToSql()});";
                    base.ExecuteSqlCommand(query);
                }
            }

            //Recalcular informações do terminal - pdv
            using (CaixasVendasRepository cRepository = new CaixasVendasRepository(base.ModelContext))
            {
                // CaixaId.Value relies on the caller's null check. The totals are recomputed
                // through a repository sharing the same context, after all the SQL above has run.
                cRepository.GetTotaisCaixa(cartaoConciliado.CaixaId.Value, "%", true);
            }
        }

        /// <summary>
        /// Turns one CSV line, already split into dados, into one ImportacaoCartaoDetalhes appended
        /// to dadosArquivo. Column numbers in parametros are 1-based, hence every '- 1', and a zero
        /// means the column is not configured. With quebrarParcelas the caller invokes it once per
        /// installment, passing nroParcela from 1 to qtdParcelas, and the values are divided
        /// evenly.
        /// </summary>
        private void ConverteArquivoCSV(ref ImportacaoCartao dadosArquivo, string empresaId, string[] dados, ParametroImportacaoCartao parametros, int qtdParcelas = 1, int nroParcela = 1, bool quebrarParcelas = false)
        {
            VerificaParametrosObrigatoriosCSV(parametros);

            // The line must belong to the active company. The establishment code configured for
            // this company and parameter set is compared with the code in the line, and a missing
            // configuration or a different code throws.
            Guid empresaGuid = Guid.Parse(empresaId);
            var empresaCodigo = base.ModelContext.REL34_SIS10XENT01.FirstOrDefault(c => c.EmpresaId == empresaGuid &&
                                                                                        c.ParametroImportacaoCartaoId == parametros.Id)
                                                                  ?? throw new Exception("Código de estabelecimento para a empresa ATIVA não localizado!");
            string codEstabelecimento = dados[parametros.ColunaCodEstabelecimento - 1].ToString().RemoveDiacritics();
            if (codEstabelecimento != empresaCodigo.CodigoEstabelecimento)
            {
                throw new Exception("Arquivo não pertence a EMPRESA ATIVA!");
            }

            // Value columns that are unconfigured or empty count as zero. The text goes through
            // ToNumber before Convert.ToDecimal.
            decimal vlBruto = parametros.ColunaValorBruto != 0 && !string.IsNullOrEmpty(dados[parametros.ColunaValorBruto - 1])
                ? Convert.ToDecimal(dados[parametros.ColunaValorBruto - 1].ToNumber())
                : decimal.Zero;
            decimal vlLiquido = parametros.ColunaValorLiquido != 0 && !string.IsNullOrEmpty(dados[parametros.ColunaValorLiquido - 1])
                ? Convert.ToDecimal(dados[parametros.ColunaValorLiquido - 1].ToNumber())
                : decimal.Zero;
            // The effective rate is worked out from the full line, before any split. Gross 100.00
            // and net 97.50 give 100 - round(97.50, 2) = 2.50. It only serves as the fallback for
            // TaxaEfetivada when the file has no rate column, and the division needs a non-zero
            // gross.
            decimal txEfetiva = new decimal(100) - Math.Round(vlLiquido * new decimal(100) / vlBruto, 2);
            // Splitting divides gross and net by the installment count: 300.00 and 291.00 over 3
            // give 100.00 and 97.00 per installment, while the effective rate stays 3.00. A count
            // of 0 is treated as 1.
            if (quebrarParcelas)
            {
                if (qtdParcelas == 0) qtdParcelas = 1;
                vlBruto = vlBruto / qtdParcelas;
                vlLiquido = vlLiquido / qtdParcelas;
            }
            //Valida se já tem algum finaceiro em aberto ou lançado, caso tenha é apenas um retorno de conferência
            MovimentacaoCartaoConciliacao pagamento = LocalizarMovimentacaoCartaoSistema(empresaId,
                                                                                         parametros.ColunaNumeroAutorizacao != 0 ? dados[parametros.ColunaNumeroAutorizacao - 1].TrimStart('0') : string.Empty,
                                                                                         dados[parametros.ColunaNsu - 1].TrimStart('0'),
                                                                                         nroParcela,
                                                                                         vlBruto,
                                                                                         DateTime.ParseExact(dados[parametros.ColunaDataVenda - 1], "dd/MM/yyyy", CultureInfo.InvariantCulture));
            if (pagamento == null)
            {
                Console.Write("Achei!");
            }
            // pagamento now holds either null or the title matched by authorization, NSU,
            // installment, per-installment gross and sale date. Leading zeros were stripped from
            // the authorization and NSU before that search. The due date starts as now only until
            // the block below replaces it.
            DateTime dtVencimento = DateTime.Now;
            using (UtilsRepository uRepository = new UtilsRepository())
            {
                // Without a due-date column the sale date is used. Either way the text is read as
                // dd/MM/yyyy and moved by GetNextBusinessDay for this company.
                string vencimento = parametros.ColunaDataVencimento != 0
                                    ? dados[parametros.ColunaDataVencimento - 1]
                                    : dados[parametros.ColunaDataVenda - 1];
                dtVencimento = uRepository.GetNextBusinessDay(DateTime.ParseExact(vencimento, "dd/MM/yyyy", CultureInfo.InvariantCulture), empresaId);
            }

            // A matched line takes its box, card, operator, situation and contracted rate from the
            // title. Compensado and Conciliado are true only when the title has those dates. Id 0
            // marks an unmatched line, which ConciliarCartaoExtrato may insert as a new title.
            dadosArquivo.Detalhes.Add(new ImportacaoCartaoDetalhes
            {
                Id = pagamento != null ? pagamento.Id : 0,
                Autorizacao = parametros.ColunaNumeroAutorizacao != 0
                    ? dados[parametros.ColunaNumeroAutorizacao - 1]
                    : null,
                CaixaId = pagamento?.CaixaId,
                Captura = parametros.ColunaCaptura != 0
                    ? dados[parametros.ColunaCaptura - 1]
                    : null,
                CartaoId = pagamento?.CartaoId,
                CartaoNome = pagamento?.CartaoNome,
                Compensado = pagamento?.DataCompensacao != null,
                Conciliado = pagamento?.DataConciliacao != null,
                DataMovimento = DateTime.ParseExact(dados[parametros.ColunaDataVenda - 1], "dd/MM/yyyy", CultureInfo.InvariantCulture),
                DataPagamento = pagamento?.DataCompensacao != null
                    ? pagamento.DataCompensacao.Value
                    : parametros.ColunaDataPagamento > 0 ? (DateTime?)DateTime.ParseExact(dados[parametros.ColunaDataPagamento - 1], "dd/MM/yyyy", CultureInfo.InvariantCulture) : null,
                DataVencimento = dtVencimento,
                Localizado = pagamento != null,
                NSU = parametros.ColunaNsu != 0
                    ? dados[parametros.ColunaNsu - 1]
                    : null,
                NumeroParcela = nroParcela == 0 ? 1 : nroParcela,
                Operadora = parametros.ColunaDescricaoOperadora != 0
                    ? $"{dados[parametros.ColunaDescricaoOperadora - 1].ToUpper()}" +
                      $"{(parametros.ColunaTipo != 0 ? $" - {dados[parametros.ColunaTipo - 1].ToUpper()}" : null)}"
                    : null,
                OperadorId = pagamento?.OperadorId,
                OperadoraVenda = pagamento?.CartaoNome,
                QuantidadeParcelas = qtdParcelas == 0 ? 1 : qtdParcelas,
                Situacao = pagamento?.Situacao,
                TaxaContratada = pagamento?.TaxaContratada ?? decimal.Zero,
                TaxaEfetivada = parametros.ColunaTaxaEfetiva != 0 && !string.IsNullOrEmpty(dados[parametros.ColunaTaxaEfetiva - 1])
                                 ? Convert.ToDecimal(dados[parametros.ColunaTaxaEfetiva - 1].Replace("%", string.Empty))
                                 : txEfetiva,
                Tipo = parametros.ColunaTipo != 0
                    ? dados[parametros.ColunaTipo - 1]
                    : null,
                ValorBruto = vlBruto,
                ValorDiferencaCaixa = decimal.Zero,
                ValorLiquido = vlLiquido
            });
        }

        /// <summary>
        /// Fixed-width counterpart of ConverteArquivoCSV. Each field is item.Substring(start,
        /// length), where the start is a 0-based character position, unlike the 1-based CSV column
        /// numbers. Each field also has its own length setting.
        /// </summary>
        private void ConverteArquivoTXT(ref ImportacaoCartao dadosArquivo, string empresaId, string item, ParametroImportacaoCartao parametros, int qtdParcelas = 1, int nroParcela = 1, bool quebrarParcelas = false)
        {
            try
            {
                // Everything, including the company check below, sits in one try. Any failure
                // therefore reaches the catch and is reported as a column-position problem.
                VerificaParametrosObrigatoriosTXT(parametros);
                Guid empresaGuid = Guid.Parse(empresaId);
                var empresaCodigo = base.ModelContext.REL34_SIS10XENT01.FirstOrDefault(c => c.EmpresaId == empresaGuid &&
                                                                                            c.ParametroImportacaoCartaoId == parametros.Id)
                                                                        ?? throw new Exception("Código de estabelecimento para a empresa ATIVA não localizado!");
                string codEstabelecimento = item.Substring(parametros.ColunaCodEstabelecimento, parametros.ColunaCodEstabelecimentoTamanho).ToString().RemoveDiacritics();
                if (codEstabelecimento != empresaCodigo.CodigoEstabelecimento)
                {
                    throw new Exception("Arquivo não pertence a EMPRESA ATIVA!");
                }

                decimal vlBruto = parametros.ColunaValorBruto != 0
                   ? Convert.ToDecimal(item.Substring(parametros.ColunaValorBruto, parametros.ColunaValorBrutoTamanho).ToNumber())
                   : decimal.Zero;
                decimal vlLiquido = parametros.ColunaValorLiquido != 0
                    ? Convert.ToDecimal(item.Substring(parametros.ColunaValorLiquido, parametros.ColunaValorLiquidoTamanho).ToNumber())
                    : decimal.Zero;
                // Uses the same effective-rate fallback as the CSV path, computed before the
                // split: gross 200.00 and net 194.00 give 3.00.
                decimal txEfetiva = new decimal(100) - Math.Round(vlLiquido * new decimal(100) / vlBruto, 2);
                if (quebrarParcelas)
                {
                    if (qtdParcelas == 0) qtdParcelas = 1;
                    vlBruto = vlBruto / qtdParcelas;
                    vlLiquido = vlLiquido / qtdParcelas;
                }
                //Valida se já tem algum finaceiro em aberto ou lançado, caso tenha é apenas um retorno de conferência
                MovimentacaoCartaoConciliacao pagamento = LocalizarMovimentacaoCartaoSistema
                                                          (empresaId,
                                                           item.Substring(parametros.ColunaNumeroAutorizacao, parametros.ColunaNumeroAutorizacaoTamanho).TrimStart('0'),
                                                           item.Substring(parametros.ColunaNsu, parametros.ColunaNsuTamanho).TrimStart('0'),
                                                           nroParcela,
                                                           vlBruto,
                                                           DateTime.ParseExact(item.Substring(parametros.ColunaDataVenda, parametros.ColunaDataVendaTamanho), "dd/MM/yyyy", CultureInfo.InvariantCulture)
                                                           );
                // The due date comes from the due-date field when it is configured and from the
                // sale date otherwise, then moves to the next business day. Each field must hold a
                // dd/MM/yyyy date in exactly its configured length, which is 10 characters.
                DateTime dtVencimento = DateTime.Now;
                using (UtilsRepository uRepository = new UtilsRepository())
                {
                    dtVencimento = parametros.ColunaDataVencimento != 0
                        ? uRepository.GetNextBusinessDay(DateTime.ParseExact(item.Substring(parametros.ColunaDataVencimento, parametros.ColunaDataVencimentoTamanho), "dd/MM/yyyy", CultureInfo.InvariantCulture), empresaId)
                        : uRepository.GetNextBusinessDay(DateTime.ParseExact(item.Substring(parametros.ColunaDataVenda, parametros.ColunaDataVendaTamanho), "dd/MM/yyyy", CultureInfo.InvariantCulture), empresaId);
                }
                // Unlike the CSV path, NumeroParcela and QuantidadeParcelas are copied as
                // received. The operator description is not upper-cased; only the type part
                // appended after ' - ' is.
                dadosArquivo.Detalhes.Add(new ImportacaoCartaoDetalhes
                {
                    Autorizacao = parametros.ColunaNumeroAutorizacao != 0
                                    ? item.Substring(parametros.ColunaNumeroAutorizacao, parametros.ColunaNumeroAutorizacaoTamanho)
                                    : null,
                    Captura = parametros.ColunaCaptura != 0
                                    ? item.Substring(parametros.ColunaCaptura, parametros.ColunaCapturaTamanho)
                                    : null,
                    CaixaId = pagamento?.CaixaId,
                    CartaoId = pagamento?.CartaoId,
                    CartaoNome = pagamento?.CartaoNome,
                    Compensado = pagamento?.DataCompensacao != null,
                    Conciliado = pagamento?.DataConciliacao != null,
                    DataMovimento = DateTime.ParseExact(item.Substring(parametros.ColunaDataVenda, parametros.ColunaDataVendaTamanho), "dd/MM/yyyy", CultureInfo.InvariantCulture),
                    DataPagamento = pagamento?.DataCompensacao != null
                                    ? pagamento.DataCompensacao.Value
                                    : parametros.ColunaDataPagamento != 0
                                      ? (DateTime?)DateTime.ParseExact(item.Substring(parametros.ColunaDataPagamento, parametros.ColunaDataPagamentoTamanho), "dd/MM/yyyy", CultureInfo.InvariantCulture)
                                      : null,
                    DataVencimento = dtVencimento,
                    NSU = parametros.ColunaNsu != 0
                                    ? item.Substring(parametros.ColunaNsu, parametros.ColunaNsuTamanho)
                                    : null,
                    Operadora = parametros.ColunaDescricaoOperadora != 0
                                    ? $"{item.Substring(parametros.ColunaDescricaoOperadora, parametros.ColunaDescricaoOperadoraTamanho)}" +
                                      $"{(parametros.ColunaTipo != 0 ? $" - {item.Substring(parametros.ColunaTipo, parametros.ColunaTipoTamanho).ToUpper()}" : null)}"
                                    : null,
                    OperadorId = pagamento?.OperadorId,
                    OperadoraVenda = pagamento?.CartaoNome,
                    NumeroParcela = nroParcela,
                    QuantidadeParcelas = qtdParcelas,
                    Localizado = pagamento != null,
                    TaxaContratada = pagamento?.TaxaContratada ?? decimal.Zero,
                    TaxaEfetivada = parametros.ColunaTaxaEfetiva != 0
                                    ? Convert.ToDecimal(item.Substring(parametros.ColunaTaxaEfetiva, parametros.ColunaTaxaEfetivaTamanho).Replace("%", string.Empty))
                                    : txEfetiva,
                    Tipo = parametros.ColunaTipo != 0
                                    ? item.Substring(parametros.ColunaTipo, parametros.ColunaTipoTamanho)
                                    : null,
                    ValorBruto = vlBruto,
                    ValorDiferencaCaixa = decimal.Zero,
                    ValorLiquido = vlLiquido
                });
            }
            catch (Exception ex)
            {
                // The caught exception is logged before being replaced, so the log keeps the cause
                // that the user-facing message leaves out.
                base.Logger.Error(ex);
                throw new Exception("Erro ao ler os dados do arquivo, verifique se as colunas foram parametrizadas na posição correta!");
            }
        }

        /// <summary>
        /// Lists card titles for the movement screens. An id of 0 returns an empty list unless
        /// ignorarAdministradora is set, which drops the card filter instead. Only titles not
        /// flagged as in processing and having a dvs03_pagamentos row, through the inner join, are
        /// listed, ordered by launch date.
        /// </summary>
        private List<MovimentacaoCartao> GetMovimentacoes(int id, string empresaId, string dataInicial = "", string dataFinal = "", decimal valor = 0, int? ano = null, int? mes = null, bool porVencimento = false, bool conciliado = false, bool quitado = false, bool ignorarAdministradora = false)
        {
            if (id == 0 && !ignorarAdministradora) return new List<MovimentacaoCartao>();

            string query = "SELECT " +
                   "tit.fin03_id AS Id " +
                   ",doc.fin10_autorizacao AS Autorizacao " +
                   ",di.fin05_id AS CaixaId " +
                   ",cx.fin05_datahoraabertura AS CaixaData " +
                   ",doc.fin08_id AS CartaoId " +
                   ",UPPER(doc.fin10_cartaonome) AS CartaoNome " +
                   ",di.dvs01_codigo AS CodigoVenda " +
                   ",tit.fin03_dataconciliacao AS DataConciliacao " +
                   ",tit.fin03_datalancamento AS DataMovimento " +
                   ",tit.fin03_datavencimento AS DataVencimento " +
                   ",tit.fin03_datapagamento AS DataPagamento " +
                   ",doc.fin10_nsu AS NSU " +
                   ",doc.fin10_numeroParcela AS NumeroParcela " +
                   ",car.fin08_taxaadministrativa As TaxaContratada " +
                   ",tit.fin03_id AS TituloId " +
                   ",tit.fin03_valor AS ValorBruto " +
                   ",tit.fin03_valorliquido AS ValorLiquido " +
                   "FROM dbo.fin03_titulos tit " +
                   "INNER JOIN dbo.fin10_documentofinanceiroinfo doc ON doc.fin10_id = tit.fin10_id " +
                   "INNER JOIN dbo.fin08_cartoes car ON car.fin08_id = doc.fin08_id " +
                   "INNER JOIN dbo.dvs03_pagamentos dv ON dv.fin10_id = doc.fin10_id " +
                   "LEFT JOIN dbo.dvs01_informacoes di ON di.dvs01_id = dv.dvs01_id " +
                   "LEFT JOIN dbo.fin05_caixas cx ON cx.fin05_id = di.fin05_id " +
                   "WHERE tit.ent01_empresaid = @empresaId AND tit.fin03_processamentoemandamento = 0 ";

            DynamicParameters parametros = new DynamicParameters();
            parametros.Add("empresaId", empresaId);

            if (!ignorarAdministradora)
            {
                query += $" AND doc.fin08_id = {id} ";
            }
            // With ignorarAdministradora, a date range always applies to the launch date.
            // Otherwise it applies only when conciliado is false: to the due date if porVencimento
            // is set, else to the launch date. Both ends are required; one empty end drops the
            // range.
            if (!string.IsNullOrEmpty(dataInicial) && !string.IsNullOrEmpty(dataFinal) && ignorarAdministradora)
            {
                query += " AND CAST(tit.fin03_datalancamento AS DATE) " +
                         "BETWEEN @dataInicial " +
                         "AND @dataFinal ";
                parametros.Add("dataInicial", dataInicial.ToFirstTimeOfDay());
                parametros.Add("dataFinal", dataFinal.ToLastTimeOfDay());
            }
            else if (!string.IsNullOrEmpty(dataInicial) && !string.IsNullOrEmpty(dataFinal) && !conciliado)
            {
                query += porVencimento
                         ? " AND CAST(tit.fin03_datavencimento AS DATE) " +
                           "BETWEEN @dataInicial " +
                           "AND @dataFinal "
                         : " AND CAST(tit.fin03_datalancamento AS DATE) " +
                           "BETWEEN @dataInicial " +
                           "AND @dataFinal ";
                parametros.Add("dataInicial", dataInicial.ToFirstTimeOfDay());
                parametros.Add("dataFinal", dataFinal.ToLastTimeOfDay());
            }
            // Month and year filters are skipped when conciliado is set, and either one may be
            // given alone. Both 0 and null mean no filter.
            if (mes.HasValue && mes.Value != 0 && !conciliado)
            {
                query += porVencimento
                         ? $" AND MONTH(tit.fin03_datavencimento) = {mes} "
                         : $" AND MONTH(tit.fin03_datalancamento) = {mes} ";
            }
            if (ano.HasValue && ano.Value != 0 && !conciliado)
            {
                query += porVencimento
                         ? $" AND YEAR(tit.fin03_datavencimento) = {ano} "
                         : $" AND YEAR(tit.fin03_datalancamento) = {ano} ";
            }
            // A positive valor matches gross or net within one unit either way, so 120.00 accepts
            // titles between 119 and 121. The bounds are computed as doubles and converted back on
            // the server by FN_ToDecimalEnUs.
            if (valor > decimal.Zero)
            {
                var val1 = valor.ToDouble() - 1;
                var val2 = valor.ToDouble() + 1;
                query += " AND " +
                        $"(tit.fin03_valor BETWEEN dbo.FN_ToDecimalEnUs('{val1}') AND dbo.FN_ToDecimalEnUs('{val2}') " +
                        $" OR tit.fin03_valorliquido BETWEEN dbo.FN_ToDecimalEnUs('{val1}') AND dbo.FN_ToDecimalEnUs('{val2}')) ";
            }
            // Both flags narrow by exclusion. quitado hides situation 'Q', and conciliado hides
            // both 'C' and 'Q'.
            if (quitado)
            {
                query += " AND tit.fin03_situacao <> 'Q' ";
            }
            if (conciliado)
            {
                query += " AND tit.fin03_situacao <> 'C' AND tit.fin03_situacao <> 'Q' ";
            }
            query += "ORDER BY tit.fin03_datalancamento; ";
            return base.Query<MovimentacaoCartao>(query, parametros)
                .ToList();
        }

        /// <summary>
        /// Returns the sum of matching entry values for the card and entry type, or 0 when the id
        /// is 0 or nothing matches.
        /// </summary>
        private decimal GetValorTotalLancamentosCartao(long id, string tipo, string dataInicial = "", string dataFinal = "", int? ano = null, int? mes = null)
        {
            if (id == 0) return decimal.Zero;
            string query = "SELECT " +
               "ISNULL(SUM(lac.fin04_valor), 0) AS Valor " +
               "FROM dbo.fin03_titulos tit " +
               "INNER JOIN dbo.rel17_fin03xfin04 rel17 ON rel17.fin03_id = tit.fin03_id " +
               "INNER JOIN dbo.fin04_tituloslancamentos lac ON lac.fin04_id = rel17.fin04_id " +
               "INNER JOIN dbo.fin10_documentofinanceiroinfo doc ON tit.fin10_id = doc.fin10_id " +
               $"WHERE lac.tip06_id = '{tipo}' " +
               $" AND doc.fin08_id = {id} " +
               " AND tit.fin03_removidocaixa = 0 ";

            DynamicParameters parametros = new DynamicParameters();
            // The date range and the month and year filters apply to the entry's movement date,
            // fin04_datamovimento, not to the title's dates. Titles marked as removed from the box
            // are always left out of the sum.
            if (!string.IsNullOrEmpty(dataInicial) && !string.IsNullOrEmpty(dataFinal))
            {
                query += " AND lac.fin04_datamovimento " +
                         "BETWEEN @dataInicial " +
                         "AND @dataFinal ";
                parametros.Add("dataInicial", dataInicial.ToFirstTimeOfDay());
                parametros.Add("dataFinal", dataFinal.ToLastTimeOfDay());
            }
            if (mes.HasValue && mes.Value != 0)
            {
                query += $" AND MONTH(lac.fin04_datamovimento) = {mes} ";
            }
            if (ano.HasValue && ano.Value != 0)
            {
                query += $" AND YEAR(lac.fin04_datamovimento) = {ano} ";
            }

            return base.QueryFirstOrDefault<decimal>(query, parametros);
        }

        /// <summary>
        /// Records each detail that still needs reconciling, unless a pending row with the same
        /// authorization, card, NSU and net value already exists. All new rows go to the database
        /// in one SaveChanges. Every detail needs a CartaoId, since its Value is read. Only the net
        /// value is stored, and GetPendenciasCartaoConciliacao returns it as both gross and net.
        /// </summary>
        private bool GravarPendenciasConciliacaoCartaoExtrato(List<ImportacaoCartaoDetalhes> documentos)
        {
            foreach (ImportacaoCartaoDetalhes item in documentos)
            {
                if (!base.ModelContext.PendenciasConciliacaoCartao.Any(p => p.Autorizacao == item.Autorizacao
                                                                         && p.CartaoId == item.CartaoId
                                                                         && p.NSU == item.NSU
                                                                         && p.Valor == item.ValorLiquido))
                {
                    PendenciaConciliacaoCartao p = new PendenciaConciliacaoCartao
                    {
                        Autorizacao = item.Autorizacao,
                        CartaoId = item.CartaoId.Value,
                        DataMovimento = item.DataMovimento,
                        DataPagamento = item.DataPagamento,
                        DataVencimento = item.DataVencimento,
                        NSU = item.NSU,
                        Operadora = item.Operadora,
                        Parcela = item.NumeroParcela,
                        Valor = item.ValorLiquido
                    };
                    base.ModelContext.Entry(p).State = EntityState.Added;
                }
            }
            // Returns true once SaveChanges completes. A failure surfaces as an exception, which
            // ConciliarCartaoExtrato turns into a rollback.
            base.ModelContext.SaveChanges();
            return true;
        }

        /// <summary>
        /// Removes the pending row of each detail that is now conciliated or compensated and has a
        /// title. It matches on the same four values GravarPendenciasConciliacaoCartaoExtrato uses
        /// to avoid duplicates, and details without a pending row are skipped.
        /// </summary>
        private bool ExcluirPendenciasConciliacaoCartaoExtrato(List<ImportacaoCartaoDetalhes> documentos)
        {
            foreach (ImportacaoCartaoDetalhes item in documentos.Where(d => (d.Conciliado || d.Compensado) && d.Id > 0))
            {
                PendenciaConciliacaoCartao pendencia = base.ModelContext.PendenciasConciliacaoCartao
                    .FirstOrDefault(p => p.Autorizacao == item.Autorizacao
                                      && p.CartaoId == item.CartaoId
                                      && p.NSU == item.NSU
                                      && p.Valor == item.ValorLiquido);
                if (pendencia != null)
                {
                    base.ModelContext.Entry(pendencia).State = EntityState.Deleted;
                }
            }
            base.ModelContext.SaveChanges();
            return true;
        }

        /// <summary>
        /// Test-parses each configured column of one CSV line, so a wrong start line or column
        /// number gives a message naming the field instead of a raw format error. A line with too
        /// few cells also throws inside these try blocks and gets the same messages. The first
        /// configured column that fails decides the message; with a header line, that is usually
        /// QUANTIDADE DE PARCELAS if that column is set.
        /// </summary>
        private void ValidarColunasConciliacaoCSV(ParametroImportacaoCartao parametros, string[] dados)
        {
            try
            {
                if (parametros.ColunaQuantidadeParcela > 0 && !string.IsNullOrEmpty(dados[parametros.ColunaQuantidadeParcela - 1]))
                    Convert.ToInt32(dados[parametros.ColunaQuantidadeParcela - 1]);
            }
            catch
            {
                throw new Exception("LINHA INÍCIO ou coluna QUANTIDADE DE PARCELAS não configurada corretamente");
            }

            try
            {
                if (parametros.ColunaValorBruto != 0) Convert.ToDecimal(dados[parametros.ColunaValorBruto - 1].ToNumber());
            }
            catch
            {
                throw new Exception("LINHA INÍCIO ou coluna VALOR BRUTO não configurada corretamente");
            }

            try
            {
                if (parametros.ColunaValorLiquido != 0) Convert.ToDecimal(dados[parametros.ColunaValorLiquido - 1].ToNumber());
            }
            catch
            {
                throw new Exception("LINHA INÍCIO ou coluna VALOR LÍQUIDO não configurada corretamente");
            }

            try
            {
                if (parametros.ColunaDataVenda != 0)
                    DateTime.ParseExact(dados[parametros.ColunaDataVenda - 1], "dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new Exception("LINHA INÍCIO ou coluna DATA VENDA não configurada corretamente");
            }

            try
            {
                if (parametros.ColunaDataVencimento != 0)
                    DateTime.ParseExact(dados[parametros.ColunaDataVencimento - 1], "dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new Exception("LINHA INÍCIO ou coluna DATA VENCIMENTO não configurada corretamente");
            }

            try
            {
                if (parametros.ColunaDataPagamento != 0)
                    DateTime.ParseExact(dados[parametros.ColunaDataPagamento - 1], "dd/MM/yyyy", CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new Exception("LINHA INÍCIO ou coluna DATA PAGAMENTO não configurada corretamente");
            }

            try
            {
                if (parametros.ColunaTaxaEfetiva != 0 && !string.IsNullOrEmpty(dados[parametros.ColunaTaxaEfetiva - 1]))
                    Convert.ToDecimal(dados[parametros.ColunaTaxaEfetiva - 1].Replace("%", string.Empty));
            }
            catch
            {
                throw new Exception("LINHA INÍCIO ou coluna TAXA EFETIVA não configurada corretamente");
            }
        }

        /// <summary>
        /// These are the CSV fields without which a line cannot be attributed or matched:
        /// establishment code, sale date, operator description, NSU and gross value. A column of 0
        /// means not configured.
        /// </summary>
        private void VerificaParametrosObrigatoriosCSV(ParametroImportacaoCartao parametros)
        {
            if (parametros.ColunaCodEstabelecimento == 0)
            {
                throw new Exception("Coluna de CÓDIGO DO ESTABELECIMENTO não parametrizado");
            }
            if (parametros.ColunaDataVenda == 0)
            {
                throw new Exception("Coluna de DATA DA VENDA não parametrizado");
            }
            if (parametros.ColunaDescricaoOperadora == 0)
            {
                throw new Exception("Coluna de DESCRIÇÃO DA OPERADORA não parametrizado");
            }
            if (parametros.ColunaNsu == 0)
            {
                throw new Exception("Coluna de NSU não parametrizado");
            }
            if (parametros.ColunaValorBruto == 0)
            {
                throw new Exception("Coluna de VALOR BRUTO não parametrizado");
            }
        }

        /// <summary>
        /// In the TXT variant, a field counts as configured only when both its start position and
        /// its length are non-zero.
        /// </summary>
        private void VerificaParametrosObrigatoriosTXT(ParametroImportacaoCartao parametros)
        {
            if (parametros.ColunaCodEstabelecimento == 0 || parametros.ColunaCodEstabelecimentoTamanho == 0)
            {
                throw new Exception("Coluna de CÓDIGO DO ESTABELECIMENTO não parametrizado");
            }
            if (parametros.ColunaDataVenda == 0 || parametros.ColunaDataVendaTamanho == 0)
            {
                throw new Exception("Coluna de DATA DA VENDA não parametrizado");
            }
            if (parametros.ColunaDescricaoOperadora == 0 || parametros.ColunaDescricaoOperadoraTamanho == 0)
            {
                throw new Exception("Coluna de DESCRIÇÃO DA OPERADORA não parametrizado");
            }
            if (parametros.ColunaNsu == 0 || parametros.ColunaNsuTamanho == 0)
            {
                throw new Exception("Coluna de NSU não parametrizado");
            }
            if (parametros.ColunaValorBruto == 0 || parametros.ColunaValorBrutoTamanho == 0)
            {
                throw new Exception("Coluna de VALOR BRUTO não parametrizado");
            }
        }

        /// <summary>
        /// Finds or creates the Cartao for each 'TEF' or 'CT' payment of a sale. It then fills the
        /// payment's financial document with the card id, type, account, supplier and due date. The
        /// sale object is changed in place and returned.
        /// </summary>
        public DVInformacao AdicionarAssociarThroughDVs(DVInformacao entity)
        {
            foreach (DVPagamento pag in entity.Pagamentos.Where(a => new string[] { "TEF", "CT" }.Contains(a.DocumentoFinanceiroId)).ToList())
            {
                // Brackets are normalized as in AddOrUpdate before any name lookup, matching how
                // AddOrUpdate stores names. A null CartaoNome throws here.
                pag.DocumentoFinanceiroInfo.CartaoNome = pag.DocumentoFinanceiroInfo.CartaoNome.Replace('[', '(').Replace(']', ')');

                Cartao cartao = null;
                // A positive CartaoId wins. Otherwise the card is looked up by name, type and
                // company.
                if (pag.DocumentoFinanceiroInfo.CartaoId != null && pag.DocumentoFinanceiroInfo.CartaoId > 0)
                {
                    cartao = base.ModelContext.Cartoes
                        .FirstOrDefault(a => a.Id == pag.DocumentoFinanceiroInfo.CartaoId);
                }
                else
                {
                    cartao = base.ModelContext.Cartoes
                        .FirstOrDefault(a => a.Nome == pag.DocumentoFinanceiroInfo.CartaoNome &&
                                             a.CartaoTipo == pag.DocumentoFinanceiroInfo.CartaoTipo &&
                                             a.EmpresaId == entity.EmpresaId);
                }
                // A missing card is created from a template: the newest active card of the
                // company, by highest Id, which lends its account and supplier.
                if (cartao == null)
                {
                    //Adiciona cartão caso ele não exista
                    Cartao cartaoManter = GetAll()?
                        .Where(a => a.EmpresaId == entity.EmpresaId && !a.Desativado)
                        .OrderByDescending(a => a.Id).FirstOrDefault();
                    // The refund term depends on the type code: 'CDT' gets 30 days, 'CTD' 0 and
                    // any other type 1. The administrative rate starts at zero.
                    cartao = new Cartao
                    {
                        CartaoTipo = pag.DocumentoFinanceiroInfo.CartaoTipo,
                        Nome = pag.DocumentoFinanceiroInfo.CartaoNome,
                        EmpresaId = entity.EmpresaId,
                        PrazoReembolso = pag.DocumentoFinanceiroInfo.CartaoTipo == "CDT" ? 30 : pag.DocumentoFinanceiroInfo.CartaoTipo == "CTD" ? 0 : 1,
                        TaxaAdministrativa = decimal.Zero,
                        BandeiraId = 99,
                        ContaCorrenteId = cartaoManter?.ContaCorrenteId ?? 0,
                        FornecedorId = cartaoManter?.FornecedorId
                    };
                    // Without a template card, the newest active 'BCO' account owned by the
                    // company is used. A company without one stops the whole sale with an
                    // exception.
                    if (cartaoManter == null)
                    {
                        using (ContasCorrentesRepository cRepository = new ContasCorrentesRepository())
                        {
                            var contaC = cRepository.GetAll()?
                                .Where(a => a.EntidadeId == entity.EmpresaId && a.Tipo == "BCO" && !a.Desativado)?
                                .OrderByDescending(a => a.Id)
                                .FirstOrDefault();
                            if (contaC != null)
                            {
                                cartao.ContaCorrenteId = contaC.Id;
                            }
                            else
                            {
                                throw new Exception("Sistema não possue nenhuma CONTA CORRENTE cadastrada.");
                            }
                        }
                    }
                    else
                    {
                        cartao.ContaCorrenteId = cartaoManter.ContaCorrenteId;
                    }
                    // Cards created during a 'SAI-POS' transaction get a link to 'SAI-CMB'.
                    // GetComboCartoes called with that transaction id then leaves such cards out.
                    if (entity.TransacaoId == "SAI-POS")
                    {
                        cartao.CartoesTransacoes
                            .Add(new REL35_FIN08XSIS06 { TransacaoId = "SAI-CMB" });
                    }
                    // When SystemInfo.DTK_Modo is 'S', the new card is not saved and its Id stays
                    // 0. The document then gets a null CartaoId below, while type, account and
                    // supplier still come from the unsaved card.
                    if (SystemInfo.DTK_Modo != "S")
                        cartao = (Cartao)AddOrUpdate(cartao);
                }

                pag.DocumentoFinanceiroInfo.CartaoId = cartao.Id != 0 ? cartao.Id : (int?)null;
                pag.DocumentoFinanceiroInfo.CartaoTipo = cartao.CartaoTipo;
                pag.DocumentoFinanceiroInfo.ContaCorrenteId = cartao.ContaCorrenteId;
                pag.DocumentoFinanceiroInfo.EntidadeId = cartao.FornecedorId;
                // The due date is now plus the refund term times the installment number, so a
                // 30-day card on installment 3 falls 90 days ahead.
                pag.DocumentoFinanceiroInfo.DataVencimento = DateTime.Now.AddDays(cartao.PrazoReembolso * pag.DocumentoFinanceiroInfo.NumeroParcela);
            }

            return entity;
        }

        /// <summary>
        /// Writes reconciliation data onto an existing financial document, then either posts a
        /// compensation entry for its title or updates the title's dates, values and situation
        /// directly. ConciliarCartaoExtrato calls it for matched lines with compensar false.
        /// documento.DataConciliacao must have a value, since its Value is formatted into the SQL.
        /// </summary>
        public long AssociarCartaoExtrato(FinanceiroDocumentoInfo documento, decimal valorBruto, decimal valorLiquido, bool compensar = false, DateTime? dataMovimento = null, DateTime? dataPagamento = null, DateTime? dataVencimento = null)
        {
            if (base.ModelContext.FinanceiroDocumentosInfo.FirstOrDefault(d => d.Id == documento.Id) == null)
            {
                throw new Exception($"Documento Financeiro ID {documento.Id} não localizado!");
            }
            //Realiza a atualização do doc. fin. com o cartão e dados da conciliação
            DynamicParameters parametros = new DynamicParameters();
            // The free-text fields go as parameters, with null becoming empty. The card id, dates
            // and user are formatted straight into the statement.
            parametros.Add("autorizacao", documento.Autorizacao ?? string.Empty);
            parametros.Add("historico", documento.Historico ?? string.Empty);
            parametros.Add("nsu", documento.NSU ?? string.Empty);
            base.ModelContext.ExecuteSqlCommand("UPDATE fin10_documentofinanceiroinfo SET fin10_autorizacao = @autorizacao" +
                    string.Format(", fin08_id = {0}", documento.CartaoId) +
                    string.Format(", fin10_dataconciliacao = '{0:yyyy-MM-dd HH:mm:ss}'", documento.DataConciliacao.Value) +
                    ", fin10_historico = @historico, fin10_nsu = @nsu" +
                    string.Format(", seg02_usuarioconciliacaoid = '{0}' ", documento.UsuarioConciliacaoId) +
                    $"WHERE fin10_id = {documento.Id}", CommandType.Text, parametros);
            //Recupero o título para efetuar lançamentos e/ou alterações
            TituloFinanceiro titulo = base.ModelContext.TitulosFinanceiros
                .FirstOrDefault(d => d.DocumentoFinanceiroInfoId == documento.Id)
                ?? throw new Exception($"Título financeiro não localizado. Id: {documento.Id}");
            // With compensar, a 'CMP' entry links the title's full value and records the given
            // gross and net. Its movement and payment dates fall back to now when dataPagamento is
            // null, and UsuarioConciliacaoId.Value must be set.
            if (compensar)
            {
                //Incluo a compensação
                TituloFinanceiroLancamento lancamento = new TituloFinanceiroLancamento()
                {
                    DataLancamento = DateTime.Now,
                    DataMovimento = dataPagamento != null ? dataPagamento.Value : DateTime.Now,
                    DataPagamento = new DateTime?(dataPagamento != null ? dataPagamento.Value : DateTime.Now),
                    EmpresaId = titulo.EmpresaId,
                    Estornado = false,
                    Observacao = documento.Historico,
                    TipoLancamentoFinanceiroId = "CMP",
                    Titulos = new List<REL17_FIN03XFIN04>()
                    {
                                new REL17_FIN03XFIN04() { TituloId = titulo.Id, Valor = titulo.Valor  }
                    },
                    TransacaoId = "CON-CAT",
                    UsuarioId = documento.UsuarioConciliacaoId.Value,
                    Valor = valorBruto,
                    ValorLiquido = valorLiquido
                };
                using (TitulosFinanceirosRepository repository = new TitulosFinanceirosRepository(base.ModelContext))
                {
                    repository.AddLancamento(lancamento);
                }
            }
            else
            {
                // Without compensation the title is updated in place. Each optional date is
                // written only when supplied, so a null dataVencimento leaves fin03_datavencimento
                // untouched. The conciliation date becomes now, and the situation becomes 'C'
                // unless it is already 'Q', which is kept.
                base.ModelContext.ExecuteSqlCommand("UPDATE fin03_titulos SET " +
                       (dataMovimento != null ? $"fin03_datalancamento = '{dataMovimento:yyyy-MM-dd HH:mm:ss}', " : string.Empty) +
                       $" {(dataVencimento != null ? $"fin03_datavencimento = '{dataVencimento:yyyy-MM-dd HH:mm:ss}', " : string.Empty)}" +
                       $" {(dataPagamento != null ? $"fin03_datapagamento = '{dataPagamento:yyyy-MM-dd HH:mm:ss}', " : string.Empty)}" +
                       $" fin03_dataconciliacao = '{DateTime.Now:yyyy-MM-dd HH:mm:ss}'" +
                       $", seg02_conciliacaoid = '{documento.UsuarioConciliacaoId}'" +
                       ", fin03_situacao = '" + (titulo.Situacao != "Q" ? "C" : titulo.Situacao) + "' " +
                       ", fin03_valor = " + valorBruto.ToSql() +
                       ", fin03_valorliquido = " + valorLiquido.ToSql() +
                       $" WHERE fin03_id = {titulo.Id}");
            }
            // SaveChanges runs on both paths, after the raw SQL updates, and the title id is
            // returned to the caller.
            base.ModelContext.SaveChanges();
            return titulo.Id;
        }

        /// <summary>
        /// Sets or clears the in-processing flag on titles. With an id it targets that title alone
        /// and ignores isCompensacaoAtual. With id 0 it moves every title whose flag equals
        /// isCompensacaoAtual. Example: (0, true, false) clears all flags set by earlier matching,
        /// as GerarDadosArquivoImportacaoCartao does before reading a file.
        /// </summary>
        public bool AlteraSituacao(long id = 0, bool isCompensacaoAtual = true, bool isCompensacaoNova = false)
        {
            string query = $"UPDATE fin03_titulos SET fin03_processamentoemandamento = '{(isCompensacaoNova ? "1" : "0")}' WHERE " +
                   (id > 0 ? $"fin03_id = '{id}'" : $"fin03_processamentoemandamento = '{(isCompensacaoAtual ? "1" : "0")}'");
            base.ModelContext.ExecuteSqlCommand(query);
            return true;
        }

        /// <summary>
        /// Totals a card's titles launched between the start of dataInicial and the end of
        /// dataFinal. Net uses the card's current administrative rate rather than stored net
        /// values: 200.00 at 2.5 gives 195.00. Quantidade counts the same titles in a subquery.
        /// Rows are grouped by the card name stored on each document, and only the first group is
        /// returned.
        /// </summary>
        public CalcularValoresCartaoPeriodo CalcularValoresCartaoPeriodo(int cartaoId, string dataInicial, string dataFinal)
        {
            string dtInicial = Convert.ToDateTime(dataInicial).SwitchToFirstTimeOfDay().ToString("yyyy-MM-dd HH:mm:ss");
            string dtFinal = Convert.ToDateTime(dataFinal).SwitchToLastTimeOfDay().ToString("yyyy-MM-dd HH:mm:ss");

            string query = "SELECT " +
                         "di.fin10_cartaonome AS CartaoNome " +
                         ",SUM(ti.fin03_valor) AS ValorBruto " +
                         ",SUM(ti.fin03_valor - ((ti.fin03_valor * ct.fin08_taxaadministrativa) / 100)) AS ValorLiquido " +
                         ",(SELECT " +
                         " COUNT(*) " +
                         " FROM " +
                         " fin03_titulos tc  " +
                         " INNER JOIN fin10_documentofinanceiroinfo dc ON dc.fin10_id = tc.fin10_id " +
                         " WHERE " +
                         " tc.fin03_datalancamento BETWEEN '" + dtInicial + "' AND '" + dtFinal + "' " +
                        $"AND dc.fin08_id = {cartaoId}) AS Quantidade " +
                         "FROM fin03_titulos ti " +
                         "INNER JOIN fin10_documentofinanceiroinfo di ON di.fin10_id = ti.fin10_id " +
                         "INNER JOIN fin08_cartoes ct ON ct.fin08_id = di.fin08_id " +
                         "WHERE ti.fin03_datalancamento BETWEEN '" + dtInicial + "' AND '" + dtFinal + "' " +
                        $"AND di.fin08_id = {cartaoId} " +
                         "GROUP BY di.fin10_cartaonome";
            return base.QueryFirstOrDefault<CalcularValoresCartaoPeriodo>(query);
        }

        public bool CheckCartao(int id)
        {
            return base.ModelContext.Cartoes.Any(n => n.Id == id);
        }

        /// <summary>
        /// auxiliar carries the id of the card being edited, so that card's own name is not
        /// counted. When auxiliar is empty, any card of the company with that name counts. A
        /// non-numeric auxiliar makes int.Parse throw.
        /// </summary>
        public bool CheckNameExists(Guid empresaid, string nome, string auxiliar)
        {
            if (string.IsNullOrEmpty(auxiliar))
            {
                return base.ModelContext.Cartoes.Any(x => x.Nome == nome && x.EmpresaId == empresaid);
            }
            var id = int.Parse(auxiliar);
            return base.ModelContext.Cartoes.Any(x => x.Nome == nome && x.Id != id && x.EmpresaId == empresaid); ;
        }

        /// <summary>
        /// Applies an imported statement inside one database transaction, in phases. It inserts
        /// titles for unmatched lines marked 'I', and when only confirming a 'CP' import it posts
        /// grouped compensations. It then reconciles or refreshes each line that has a title,
        /// stamps the conference data, pushes box differences and rebuilds the pending list. Any
        /// exception rolls everything back and is rethrown with its message.
        /// </summary>
        public bool ConciliarCartaoExtrato(List<ImportacaoCartaoDetalhes> documentos, string empresaId, string usuarioId, string tipoAssistente, bool somenteConferencia = false)
        {
            using (var transaction = base.ModelContext.Database.BeginTransaction())
            {
                try
                {
                    //Primeira fase: inclui documentos não encontrados
                    foreach (ImportacaoCartaoDetalhes item in documentos.Where(d => d.Id == 0 && d.Mapeamento == "I"))
                    {
                        // The history packs the line's identifying data into one pipe-separated
                        // text, stored on both the document and the title.
                        string historico = $"INSERÇÃO MANUAL DE ASSOCIAÇÃO DE CARTÃO - CONCILIAÇÃO|Autorização: {item.Autorizacao}|" +
                                          $"{(item.CaixaId.HasValue ? $"CaixaId: {item.CaixaId}|" : string.Empty)}" +
                                          $"CartaoId: {item.CartaoId}|" +
                                          $"DtMov: {item.DataMovimento:dd/MM/yyyy HH:mm:ss}|" +
                                          $"DtVenc: {item.DataVencimento:dd/MM/yyyy HH:mm:ss}|" +
                                          $"NSU: {item.NSU}|" +
                                          $"Oper.: {item.Operadora}|" +
                                          $"Parc.: {item.NumeroParcela}|" +
                                          $"Valor Liq.: {item.ValorLiquido.FormatValue(2)}|" +
                                          $"Valor Br.: {item.ValorBruto.FormatValue(2)}";
                        // The card must exist, because its name, type and supplier are read
                        // without a null check. An unknown CartaoId therefore ends the transaction
                        // with an exception.
                        Cartao cartao = FirstOrDefault(a => a.Id == item.CartaoId);
                        FinanceiroDocumentoInfo fDoc = new FinanceiroDocumentoInfo
                        {
                            Autorizacao = item.Autorizacao,
                            CaixaId = item.CaixaId,
                            CartaoId = item.CartaoId,
                            CartaoNome = cartao.Nome + " (CONCILIAÇÃO)",
                            CartaoTipo = cartao.CartaoTipo,
                            ContaCorrenteId = cartao?.ContaCorrenteId,
                            DataConciliacao = DateTime.Now,
                            DataVencimento = item.DataVencimento.Value,
                            DocumentoFinanceiroId = "CT",
                            Historico = historico,
                            NSU = item.NSU,
                            NumeroParcela = item.NumeroParcela,
                            UsuarioConciliacaoId = usuarioId?.ToGuid()
                        };
                        // For 'CC', the title has no payment date, origin 'CON-CAT' and situation
                        // 'C'. Any other assistant type gets the statement's payment date,
                        // 'REC-BXA' and 'Q'. The title number is the NSU and the installment
                        // joined by a slash.
                        TituloFinanceiro fTit = new TituloFinanceiro
                        {
                            DataConciliacao = DateTime.Now,
                            DataLancamento = item.DataMovimento,
                            DataPagamento = tipoAssistente == "CC" ? null : item.DataPagamento,
                            DataVencimento = item.DataVencimento.Value,
                            DocumentoFinanceiroId = "CT",
                            DocumentoFinanceiroInfo = fDoc,
                            EmpresaId = empresaId.ToGuid(),
                            EntidadeId = cartao.FornecedorId,
                            Historico = historico,
                            Numero = $"{item.NSU}/{item.NumeroParcela}",
                            OperadorId = item.OperadorId?.ToGuid(),
                            Origem = tipoAssistente == "CC" ? "CON-CAT" : "REC-BXA",
                            OrigemId = null,
                            Situacao = tipoAssistente == "CC" ? "C" : "Q",
                            TipoOperacao = "REC",
                            UsuarioId = usuarioId.ToGuid(),
                            UsuarioConciliacaoId = usuarioId?.ToGuid(),
                            Valor = item.ValorBruto,
                            ValorLiquido = item.ValorLiquido
                        };
                        // The new title id replaces the 0 in item.Id, so the line joins the later
                        // phases that select Id != 0.
                        item.Id = AdicionarAssociacaoCartaoExtrato(fTit, false);
                    }
                    //Realizo a compensação de documentos pendentes
                    if (somenteConferencia && tipoAssistente == "CP")
                    {
                        using (TitulosFinanceirosRepository tRepository = new TitulosFinanceirosRepository(base.ModelContext))
                        {
                            // Creates one 'CMP' entry per payment date, summing that date's lines.
                            // Gross 100, 50 and 50 with net 97, 48.50 and 48.50 give Valor 200,
                            // ValorLiquido 194 and Taxa 6. Lines without a payment date or without
                            // a title are left out.
                            List<TituloFinanceiroLancamento> lancs = documentos
                            .Where(d => d.Id != 0 && d.DataPagamento.HasValue)
                            .GroupBy(g => g.DataPagamento)
                            .Select(s => new TituloFinanceiroLancamento
                            {
                                DataLancamento = DateTime.Now,
                                DataMovimento = s.Key.Value.Date,
                                DataPagamento = s.Key.Value.Date,
                                EmpresaId = empresaId.ToGuid(),
                                Estornado = false,
                                Negociacao = new List<TituloFinanceiroLancamentoNegociacao>(),
                                Observacao = "CONCILIAÇÃO DE CARTÃO COM COMPENSAÇÃO BANCÁRIA",
                                Taxa = s.Sum(a => a.ValorBruto - a.ValorLiquido),
                                TipoCartao = false,
                                TipoLancamentoFinanceiroId = "CMP",
                                Titulos = new List<REL17_FIN03XFIN04>(),
                                TransacaoId = "CON-CAT",
                                UsuarioId = usuarioId.ToGuid(),
                                Valor = s.Sum(a => a.ValorBruto),
                                ValorLiquido = s.Sum(a => a.ValorLiquido)
                            }).ToList();
                            foreach (TituloFinanceiroLancamento item in lancs)
                            {
                                // Relinks each entry to every saved document with that payment
                                // date.
                                item.Titulos = documentos
                                    .Where(a => a.Id != 0 && a.DataPagamento.HasValue && a.DataPagamento.Value.Date == item.DataPagamento.Value.Date)
                                    .Select(s => new REL17_FIN03XFIN04
                                    {
                                        Autorizacao = s.Autorizacao,
                                        DataMovimento = s.DataMovimento,
                                        DataVencimento = s.DataVencimento.Value,
                                        DataPagamento = s.DataPagamento,
                                        NSU = s.NSU,
                                        Taxa = s.ValorBruto - s.ValorLiquido,
                                        TituloId = s.Id,
                                        Valor = s.ValorBruto,
                                        ValorLiquido = s.ValorLiquido,
                                    }).ToList();
                                // Each entry is saved through the repository that shares this
                                // transaction's context.
                                tRepository.AddLancamento(item);
                            }
                        }
                    }
                    //Segunda fase: conclui todo o resto
                    foreach (ImportacaoCartaoDetalhes item in documentos.Where(d => d.Id != 0))
                    {
                        // The title is reloaded by the line's Id. Outside confirmation-only mode,
                        // a missing title skips the line. In confirmation-only mode the title is
                        // used without that check, so each line's Id must exist.
                        TituloFinanceiro titulo = base.ModelContext.TitulosFinanceiros.FirstOrDefault(t => t.Id == item.Id);
                        if (!somenteConferencia)
                        {
                            if (titulo == null) continue;
                            // This branch handles a line already conciliated but not compensated,
                            // whose title has both conciliation and payment dates. It only
                            // refreshes the authorization, NSU, dates and values. Its continue
                            // then skips the conference stamp and box update below.
                            if (item.Conciliado && !item.Compensado && titulo.DataConciliacao != null && titulo.DataPagamento != null)
                            {
                                string query = "UPDATE dbo.fin10_documentofinanceiroinfo SET " +
                                              " fin10_autorizacao = @autorizacao " +
                                              " ,fin10_nsu = @nsu " +
                                              $"WHERE fin10_id = {titulo.DocumentoFinanceiroInfoId}; " +
                                              "UPDATE dbo.fin03_titulos SET " +
                                              $" fin03_datalancamento = '{item.DataMovimento:yyyy-MM-dd HH:mm}' " +
                                              $",fin03_datavencimento = '{item.DataVencimento:yyyy-MM-dd HH:mm:ss}' " +
                                              $",fin03_valor = {item.ValorBruto.ToSql()}" +
                                              $",fin03_valorliquido = {item.ValorLiquido.ToSql()}" +
                                              $" WHERE fin03_id = {titulo.Id};";
                                DynamicParameters parametros = new DynamicParameters();
                                parametros.Add("autorizacao", item.Autorizacao ?? string.Empty);
                                parametros.Add("nsu", item.NSU ?? string.Empty);
                                base.ModelContext.ExecuteSqlCommand(query, CommandType.Text, parametros);
                                continue;
                            }
                            else
                            {
                                // Every other line is reconciled through AssociarCartaoExtrato
                                // without compensation. For 'CC', the conciliation date is now and
                                // no payment date is passed; otherwise the statement's payment
                                // date serves as both.
                                FinanceiroDocumentoInfo fDoc = new FinanceiroDocumentoInfo
                                {
                                    Id = titulo.DocumentoFinanceiroInfoId.Value,
                                    Autorizacao = item.Autorizacao,
                                    CartaoId = item.CartaoId,
                                    DataConciliacao = tipoAssistente == "CC" ? DateTime.Now : item.DataPagamento,
                                    Historico = $"Conciliação automática de documentos localizados pelo sistema. Doc Id: {item.Id} | Autorização: {item.Autorizacao} | NSU: {item.NSU} | Valor: {item.ValorLiquido}",
                                    NSU = item.NSU,
                                    UsuarioConciliacaoId = base.UserId
                                };
                                AssociarCartaoExtrato(fDoc, item.ValorBruto, item.ValorLiquido, false, item.DataMovimento, tipoAssistente == "CC" ? null : item.DataPagamento, item.DataVencimento);
                            }
                        }
                        // Stamps the conference date and user on every sale payment tied to the
                        // title's document.
                        if (titulo.DocumentoFinanceiroInfoId.HasValue)
                        {
                            string query = "UPDATE dvs03_pagamentos SET " +
                                          $" dvs03_conferenciadata = '{DateTime.Now:yyyy-MM-dd HH:mm:ss}' " +
                                          $" ,seg02_conferenciausuario = '{base.UserId}' " +
                                          $"WHERE fin10_id = {titulo.DocumentoFinanceiroInfoId.Value};";
                            base.ModelContext.ExecuteSqlCommand(query);
                        }
                        // Box differences apply only to lines from a box with a non-zero
                        // difference. Details built from files start at zero, so a non-zero value
                        // comes from a later change to the detail.
                        if (item.CaixaId != null && item.ValorDiferencaCaixa != decimal.Zero)
                        {
                            AtualizaInformacoesCaixaConciliacao(item, titulo);
                        }
                    }
                    // Pending rows are first removed for lines now conciliated or compensated,
                    // then written for lines that are neither.
                    if (!ExcluirPendenciasConciliacaoCartaoExtrato(documentos.Where(d => (d.Conciliado || d.Compensado) && d.Id > 0).ToList()))
                    {
                        throw new Exception("Erro ao realizar consolidação das pendências! Vide log de erros.");
                    }
                    if (!GravarPendenciasConciliacaoCartaoExtrato(documentos.Where(d => !d.Conciliado && !d.Compensado).ToList()))
                    {
                        throw new Exception("Erro ao gravar as pendências! Vide log de erros.");
                    }

                    // Commit is reached only when every phase succeeded; until then nothing is
                    // permanent.
                    transaction.Commit();
                    return true;
                }
                catch (DbEntityValidationException ex)
                {
                    // The rollback comes before logging and rethrowing. Validation messages are
                    // joined one per line, as in AdicionarAssociacaoCartaoExtrato.
                    transaction.Rollback();
                    var errorMessages = (from x in ex.EntityValidationErrors
                                         from y in x.ValidationErrors
                                         select y.ErrorMessage);

                    var fullErrorMessage = string.Join("\n", errorMessages);
                    base.Logger.Error(fullErrorMessage);
                    throw new Exception(fullErrorMessage);
                }
                catch (DbUpdateException ex)
                {
                    transaction.Rollback();
                    base.Logger.Error(ex);
                    throw new Exception(ex.FullMessageException());
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    base.Logger.Error(ex);
                    throw new Exception(ex.FullMessageException());
                }
            }
        }

        /// <summary>
        /// Reads the association data of one title, comparing id with the title id fin03_id. Titles
        /// removed from the box are skipped. Because the WHERE also requires dv.dvs03_removidocaixa
        /// = 0, a title without a sale payment row is dropped too, as the LEFT JOIN gives NULL
        /// there.
        /// </summary>
        public AssociacaoCartao DadosAssociacaoCartaoByDocumentoId(long id)
        {
            string query = "SELECT " +
                           "doc.fin10_id AS Id " +
                           ",doc.fin10_autorizacao AS Autorizacao " +
                           ",doc.fin08_id AS CartaoId " +
                           ",doc.fin10_cartaonome AS CartaoNome " +
                           ",ISNULL(dv.dvs01_id, 0) AS CodigoVenda " +
                           ",tit.fin03_datalancamento AS DataMovimento " +
                           ",doc.fin10_datavencimento AS DataVencimento " +
                           ",doc.fin10_numeroParcela AS NumeroParcela " +
                           ",doc.fin10_nsu AS NSU " +
                           ",tit.fin03_valor AS Valor " +
                           ",tit.fin03_valorliquido AS ValorLiquido " +
                           "FROM dbo.fin10_documentofinanceiroinfo doc " +
                           "INNER JOIN dbo.fin03_titulos tit ON tit.fin10_id = doc.fin10_id " +
                           "LEFT JOIN dbo.dvs03_pagamentos dv ON dv.fin10_id = doc.fin10_id " +
                           "LEFT JOIN dbo.fin08_cartoes ct ON ct.fin08_id = doc.fin08_id " +
                          $"WHERE tit.fin03_id = {id} " +
                           " AND tit.fin03_removidocaixa = 0 " +
                           " AND dv.dvs03_removidocaixa = 0 " +
                           "ORDER BY tit.fin03_valor ";
            return base.QueryFirstOrDefault<AssociacaoCartao>(query);
        }

        /// <summary>
        /// Entry point of a statement import. It loads the layout parameters, reads the file as
        /// UTF-8 lines and appends one detail per line, or one per installment when QuebraParcela
        /// is set. It then fills the summary fields of dadosArquivo. Details already in
        /// dadosArquivo are kept and counted in the totals.
        /// </summary>
        public void GerarDadosArquivoImportacaoCartao(ref ImportacaoCartao dadosArquivo, string empresaId, string fileName, int parametroId)
        {
            ParametroImportacaoCartao ents = base.ModelContext.ParametrosImportacaoCartao.FirstOrDefault(p => p.Id == parametroId)
                                             ?? throw new Exception("Parâmetros não localizados!");
            var appendText = System.IO.File.ReadAllLines(fileName, System.Text.Encoding.UTF8);
            if (appendText.Count() == 0)
            {
                throw new Exception("Arquivo sem valores!");
            }
            if (dadosArquivo.Detalhes == null)
            {
                dadosArquivo.Detalhes = new List<ImportacaoCartaoDetalhes>();
            }
            // Clears every in-processing flag first, so titles claimed by an earlier import can be
            // matched again. During this import, each match sets the flag and keeps later lines
            // from taking the same title.
            AlteraSituacao(0, true, false);
            // TipoArquivo 1 is CSV and 2 is fixed-width TXT. Any other value throws, after the
            // flags above were already cleared.
            if (ents.TipoArquivo == 1) // CSV
            {
                for (int y = 0; y < appendText.Length; y++)
                {
                    // LinhaInicio is 1-based: a value of 2 skips index 0, the first line.
                    if (y >= ents.LinhaInicio - 1)
                    {
                        // The delimiter setting becomes a single char through Convert.ToChar,
                        // which throws unless the setting is exactly one character long.
                        string[] dados = appendText[y].Split(Convert.ToChar(ents.Delimitador));

                        ValidarColunasConciliacaoCSV(ents, dados);
                        // The installment count comes from the configured cell; an empty cell, or
                        // no column, means 1.
                        int parcelas = ents.ColunaQuantidadeParcela > 0
                                       ? !string.IsNullOrEmpty(dados[ents.ColunaQuantidadeParcela - 1]) ? Convert.ToInt32(dados[ents.ColunaQuantidadeParcela - 1]) : 1
                                       : 1;
                        // With QuebraParcela and more than one installment, each installment gets
                        // its own detail, numbered 1 to n, with an even share of the values.
                        // Otherwise a single detail carries the installment number from its own
                        // column, or 1.
                        if (ents.QuebraParcela && parcelas > 1)
                        {
                            for (int x = 1; x <= parcelas; x++)
                                ConverteArquivoCSV(ref dadosArquivo,
                                                   empresaId,
                                                   dados,
                                                   ents,
                                                   parcelas,
                                                   x,
                                                   true);
                        }
                        else
                            ConverteArquivoCSV(ref dadosArquivo,
                                               empresaId,
                                               dados,
                                               ents,
                                               parcelas,
                                               ents.ColunaParcela > 0 ? !string.IsNullOrEmpty(dados[ents.ColunaParcela - 1]) ? Convert.ToInt32(dados[ents.ColunaParcela - 1]) : 1 : 1);
                    }
                }
            }
            else if (ents.TipoArquivo == 2) // TXT
            {
                // TXT lines are counted from 1 and compared with LinhaInicio directly, which gives
                // the same rule as the CSV index check.
                int numeroLinha = 1;
                foreach (string item in appendText)
                {
                    if (numeroLinha >= ents.LinhaInicio)
                    {
                        // Installment fields are read by position and length and must hold digits.
                        // Unlike the CSV path, there is no empty check and no validation pass
                        // before ConverteArquivoTXT.
                        int parcelas = ents.ColunaQuantidadeParcela > 0
                                      ? Convert.ToInt32(item.Substring(ents.ColunaQuantidadeParcela, ents.ColunaQuantidadeParcelaTamanho))
                                      : 1;
                        if (ents.QuebraParcela && parcelas > 1)
                        {
                            for (int x = 1; x <= parcelas; x++)
                                ConverteArquivoTXT(ref dadosArquivo,
                                                   empresaId,
                                                   item,
                                                   ents,
                                                   parcelas,
                                                   x,
                                                   true);
                        }
                        else
                            ConverteArquivoTXT(ref dadosArquivo,
                                               empresaId,
                                               item,
                                               ents,
                                               parcelas,
                                               ents.ColunaParcela > 0 ? Convert.ToInt32(item.Substring(ents.ColunaParcela, ents.ColunaParcelaTamanho)) : 1);
                    }
                    numeroLinha++;
                }
            }
            else
            {
                throw new Exception("Tipo de arquivo não permitido!");
            }

            // The start and end dates come from the first and last details in file order, not from
            // the earliest and latest dates. At least one detail must exist here, since
            // FirstOrDefault returns null on an empty list.
            dadosArquivo.DataInicial = dadosArquivo.Detalhes.FirstOrDefault().DataMovimento;
            dadosArquivo.DataFinal = dadosArquivo.Detalhes.LastOrDefault().DataMovimento;
            dadosArquivo.ParametroId = parametroId;
            dadosArquivo.Quantidade = dadosArquivo.Detalhes.Count;
            dadosArquivo.ValorTotalBruto = dadosArquivo.Detalhes.Sum(s => s.ValorBruto);
            dadosArquivo.ValorTotalLiquido = dadosArquivo.Detalhes.Sum(s => s.ValorLiquido);
        }

        /// <summary>
        /// Returns the distinct launch years of the company's titles, newest first, as Id/Descricao
        /// pairs. An id of 0 covers every card, and a month keeps only years with movement in that
        /// month.
        /// </summary>
        public object GetAnosComMovimentacaoById(int id, string empresaId, int? mes = null)
        {
            string query = "SELECT DISTINCT " +
                     "YEAR(tit.fin03_datalancamento) AS Id " +
                     ",YEAR(tit.fin03_datalancamento) AS Descricao " +
                     "FROM dbo.fin03_titulos tit " +
                     "INNER JOIN dbo.fin10_documentofinanceiroinfo doc ON doc.fin10_id = tit.fin10_id " +
                     "WHERE tit.ent01_empresaid = @empresaId ";
            if (id != 0)
            {
                query += $" AND doc.fin08_id = {id} ";
            }
            if (mes.HasValue && mes.Value != 0)
            {
                query += $" AND MONTH(tit.fin03_datalancamento) = {mes} ";
            }

            query += "ORDER BY Id DESC";
            return base.Query<object>(query, new { empresaId });
        }

        /// <summary>
        /// Returns null when no card matches the id and, when given, the conciliadora. A
        /// deactivated card throws. Otherwise the card gets the value of its latest title by launch
        /// date and the sum of all its titles.
        /// </summary>
        public Cartao GetCartaoInfo(int id, int? conciliadoraId)
        {
            string sql = Cartao.GetSqlQuery() + " WHERE " +
                         $"fc.fin08_id = {id} ";
            if (conciliadoraId != null)
                sql += $"AND fc.sis14_id = {conciliadoraId.Value} ";
            sql += "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";

            Cartao entity = base.JsonQuery<Cartao>(sql);
            if (entity == null) return null;

            if (entity.Desativado)
            {
                throw new Exception("O cartão informado está desativado!");
            }

            //Retorna valor da última movimentação do cartão
            string query = "SELECT TOP(1) tit.fin03_valor FROM fin03_titulos tit " +
                           "INNER JOIN fin10_documentofinanceiroinfo doc ON doc.fin10_id = tit.fin10_id " +
                          $"WHERE doc.fin08_id = '{entity.Id}' " +
                           "ORDER BY tit.fin03_datalancamento DESC;";
            // With no titles, the TOP(1) query returns no row and QueryFirstOrDefault yields
            // decimal's default, 0.
            entity.UltimaMovimentacao = base.QueryFirstOrDefault<decimal>(query);
            //Retorna saldo do cartão com base nas movimentações dele
            query = "SELECT ISNULL(SUM(tit.fin03_valor), 0) AS Total FROM fin03_titulos tit " +
                    "INNER JOIN fin10_documentofinanceiroinfo doc ON doc.fin10_id = tit.fin10_id " +
                   $"WHERE doc.fin08_id = '{entity.Id}' ";
            entity.Total = base.QueryFirstOrDefault<decimal>(query);
            return entity;
        }

        /// <summary>
        /// The conciliadora filter applies only when an id is given and semConciliadora is false.
        /// The 'no conciliadora' filter applies only when no id is given and semConciliadora is
        /// true. Setting both or neither applies no conciliadora filter, and deactivated cards are
        /// never listed.
        /// </summary>
        public ODataSource<CartaoList> GetCartaoSearch(ODataQueryOptions<CartaoList> options, Guid empresaId, int? conciliadoraId = null, bool semConciliadora = false)
        {
            string query = "SELECT " +
                           "ct.fin08_id AS Id " +
                           ",UPPER(ct.fin08_nome) AS Nome " +
                           "FROM fin08_cartoes ct " +
                           "WHERE ct.fin08_desativado = 0 " +
                          $"AND ct.ent01_empresaid = '{empresaId}' ";
            if (conciliadoraId.HasValue && !semConciliadora)
            {
                query += $" AND ct.sis14_id = {conciliadoraId.Value} ";
            }
            if (!conciliadoraId.HasValue && semConciliadora)
            {
                query += " AND ct.sis14_id IS NULL ";
            }
            query += "ORDER BY ct.fin08_nome ";

            return base.ToODataSource(query, options);
        }

        public decimal GetCartaoTaxaAdministrativa(int cartaoId)
        {
            string query = "SELECT fin08_taxaadministrativa FROM fin08_cartoes ct " +
                          $"WHERE ct.fin08_id = {cartaoId}";
            return base.QueryFirstOrDefault<decimal>(query);
        }

        /// <summary>
        /// Lists the company's active cards for combos. Unlike GetCartaoSearch, the two
        /// conciliadora options add their conditions independently, so giving both yields no rows.
        /// A transacaoId hides cards linked to that transaction in rel35, such as the 'SAI-CMB'
        /// links AdicionarAssociarThroughDVs makes for new cards.
        /// </summary>
        public List<ComboCartao> GetComboCartoes(Guid empresaid, int? conciliadoraId = null, bool semConciliadora = false, string transacaoId = "")
        {
            var query = "SELECT" +
                        " fc.fin08_id Id" +
                        " ,fc.fin07_id ContaCorrenteId" +
                        " ,fc.ent01_fornecedorid FornecedorId" +
                        " ,UPPER (fc.fin08_nome) Nome" +
                        " ,UPPER (fc.fin08_nome) + ' - ' + UPPER (ft.tip16_nome) Descricao" +
                        " ,ISNULL(ft.tip16_permiteparcelamento, 0) PermiteParcelamento" +
                        " ,fc.fin08_prazoreembolso PrazoReembolso" +
                        " ,fc.tip16_id Tipo" +
                        " ,ISNULL(ft.tip16_tipopagamentodfe, '99') TipoPagamentoDFe" +
                        " FROM fin08_cartoes fc" +
                        " LEFT JOIN tip16_cartoes ft ON fc.tip16_id = ft.tip16_id" +
                        " WHERE fc.fin08_desativado = 0 " +
                       $"AND fc.ent01_empresaid = '{empresaid}' ";
            if (conciliadoraId.HasValue)
            {
                query += $"AND fc.sis14_id = {conciliadoraId} ";
            }
            if (semConciliadora)
            {
                query += "AND fc.sis14_id IS NULL ";
            }
            if (!string.IsNullOrEmpty(transacaoId))
            {
                query += "AND NOT EXISTS (SELECT * FROM rel35_fin08xsis06 r35 WHERE r35.sis06_id = @transacaoId AND r35.fin08_id = fc.fin08_id) ";
            }
            // Descricao and the sort key join the card name and the type name with '+'. Under SQL
            // Server's default null handling, a card with no tip16 row gets a NULL Descricao.
            query += "ORDER BY (UPPER (fc.fin08_nome) + ' - ' + UPPER (ft.tip16_nome)) ASC";
            return base.Query<ComboCartao>(query, new { transacaoId }).ToList();
        }

        /// <summary>
        /// tipoId is a comma-separated list of type ids, and Dapper expands the array into the IN
        /// list. The parts are not trimmed, so a space after a comma becomes part of the next id.
        /// </summary>
        public List<ComboTipoCartao> getComboCartaoTipo(string tipoId)
        {
            string[] tipos = tipoId.Split(',');
            var query = "SELECT" +
                         " ft.tip16_id Id" +
                         ",UPPER (ft.tip16_nome) Nome" +
                         ",ISNULL(ft.tip16_permiteparcelamento, 0) PermiteParcelamento" +
                         ",ISNULL(ft.tip16_tipopagamentodfe, '99') TipoPagamentoDFe" +
                         " FROM tip16_cartoes ft WHERE ft.tip16_id IN @tipos";
            return base.Query<ComboTipoCartao>(query, new { tipos }).ToList();
        }

        /// <summary>
        /// Lists the networks linked to the PDV, limited to links with a non-empty
        /// tip16_ids_mapabit, which is returned in Descricao.
        /// </summary>
        public List<SimpleCombo<int>> GetComboCartoesRede(int pdvId)
        {
            var query = "SELECT" +
                        " rt.aux13_id Id" +
                        " ,UPPER (rt.aux13_nome) Nome" +
                        " ,rel.tip16_ids_mapabit Descricao" +
                        " FROM aux13_redestef rt" +
                        " INNER JOIN rel06_cad05xaux13 rel ON rel.aux13_id = rt.aux13_id" +
                        $" WHERE (rel.cad05_id = '{pdvId}') " +
                        $"AND (ISNULL(rel.tip16_ids_mapabit,'') " + "<>"+" '')";
            return base.Query<SimpleCombo<int>>(query).ToList();
        }

        /// <summary>
        /// Returns the distinct launch months as a number and a Portuguese month name capitalized
        /// by FN_CapitalizeFirstLetter, highest month number first. An id of 0 covers every card.
        /// </summary>
        public object GetMesesComMovimentacaoById(int id, string empresaId, int? ano = null)
        {
            string query = "SELECT DISTINCT" +
                           " MONTH(tit.fin03_datalancamento) AS Id," +
                           " dbo.FN_CapitalizeFirstLetter(FORMAT(tit.fin03_datalancamento, 'MMMM', 'pt-br')) AS Descricao" +
                           " FROM dbo.fin03_titulos tit" +
                           " INNER JOIN dbo.fin10_documentofinanceiroinfo doc ON doc.fin10_id = tit.fin10_id" +
                           " WHERE tit.ent01_empresaid = @empresaId ";
            if (id != 0)
            {
                query += $" AND doc.fin08_id = {id} ";
            }
            if (ano.HasValue && ano.Value != 0)
            {
                query += $" AND YEAR(tit.fin03_datalancamento) = {ano} ";
            }
            query += "ORDER BY Id DESC";
            return base.Query<object>(query, new { empresaId });
        }

        /// <summary>
        /// Lists movements by year and month. The discount, surcharge and interest totals are per
        /// card for that year and month, not per title. Every row of one card therefore gets the
        /// same three figures, at a cost of three extra queries per row.
        /// </summary>
        public List<MovimentacaoCartao> GetMovimentacaoCartaoById(int id, string empresaId, int? ano = null, int? mes = null, decimal valor = 0, bool porVencimento = false, bool conciliado = false, bool quitado = false, bool ignorarAdministradora = false)
        {
            var entity = GetMovimentacoes(id, empresaId, string.Empty, string.Empty, valor, ano, mes, porVencimento, conciliado, quitado, ignorarAdministradora);
            if (entity == null)
            {
                return null;
            }
            foreach (MovimentacaoCartao item in entity)
            {
                item.Desconto = GetValorTotalLancamentosCartao(item.CartaoId, "DES", string.Empty, string.Empty, ano, mes);
                item.Acrescimo = GetValorTotalLancamentosCartao(item.CartaoId, "ACR", string.Empty, string.Empty, ano, mes);
                item.ValorJuros = GetValorTotalLancamentosCartao(item.CartaoId, "JUR", string.Empty, string.Empty, ano, mes);
            }
            return entity;
        }

        /// <summary>
        /// Works like the year/month variant but with a date range, which also filters the entry
        /// movement dates of the three totals. The result is re-sorted by gross value, replacing
        /// the launch-date order.
        /// </summary>
        public List<MovimentacaoCartao> GetMovimentacaoCartaoPeriodoById(int id, string empresaId, string dataInicial, string dataFinal, decimal valor, bool porVencimento = false, bool conciliado = false, bool quitado = false, bool ignorarAdministradora = false)
        {
            var entity = GetMovimentacoes(id, empresaId, dataInicial, dataFinal, valor, null, null, porVencimento, conciliado, quitado, ignorarAdministradora);
            foreach (MovimentacaoCartao item in entity)
            {
                item.Desconto = GetValorTotalLancamentosCartao(item.CartaoId, "DES", dataInicial, dataFinal);
                item.Acrescimo = GetValorTotalLancamentosCartao(item.CartaoId, "ACR", dataInicial, dataFinal);
                item.ValorJuros = GetValorTotalLancamentosCartao(item.CartaoId, "JUR", dataInicial, dataFinal);
            }

            return entity.OrderBy(o => o.ValorBruto)
                .ToList();
        }

        /// <summary>
        /// Lists the operator-to-card associations stored for the company, with the type and card
        /// names joined for display and sorting.
        /// </summary>
        public object GetOperadoraCartaoXCartaoId(int controleId, string empresaId)
        {
            string query = "SELECT " +
                          "re28.fin08_Id CartaoId " +
                          ",UPPER (ft.tip16_nome) + ' - ' + UPPER (ct.fin08_nome) CartaoNome " +
                          ",re28.rel28_operadora Operadora " +
                          "FROM rel28_fin08Xoperadorascartao re28 " +
                          "INNER JOIN fin08_cartoes ct ON ct.fin08_id = re28.fin08_Id " +
                          "LEFT JOIN tip16_cartoes ft ON ft.tip16_id = ct.tip16_id " +
                          "WHERE re28.ent01_id = @empresaId ";
            query += "ORDER BY (UPPER (ft.tip16_nome) + ' - ' + UPPER (ct.fin08_nome)) ASC";
            return base.Query(query, new { empresaId }).ToList();
        }

        /// <summary>
        /// Returns every pending reconciliation row with its card name. A pending row stores one
        /// value, the net value written by GravarPendenciasConciliacaoCartaoExtrato, so gross and
        /// net come back equal.
        /// </summary>
        public List<ImportacaoCartaoDetalhes> GetPendenciasCartaoConciliacao()
        {
            string query = "SELECT " +
                           "pen.fin18_autorizacao AS Autorizacao " +
                           ",pen.fin08_cartaoid AS CartaoId " +
                           ",UPPER(car.fin08_nome) AS CartaoNome " +
                           ",pen.fin18_datamovimento AS DataMovimento " +
                           ",pen.fin18_datavencimento AS DataVencimento " +
                           ",pen.fin18_nsu AS NSU " +
                           ",pen.fin18_parcela AS NumeroParcela " +
                           ",pen.fin18_operadora AS Operadora " +
                           ",pen.fin18_valor AS ValorBruto " +
                           ",pen.fin18_valor AS ValorLiquido " +
                           "FROM dbo.[fin18_pendenciasconciliacao-cartao] pen " +
                           "INNER JOIN dbo.fin08_cartoes car ON car.fin08_id = pen.fin08_cartaoid ";
            return base.Query<ImportacaoCartaoDetalhes>(query).ToList();
        }

        /// <summary>
        /// Computes totals for one card, or for all cards when id is 0. The open and conciliated
        /// totals reuse the gross query with a condition on the document's conciliation date. Net
        /// is derived rather than read: gross 1000, interest 20, discount 30 and surcharge 10 give
        /// 960. With id 0 the three entry totals are 0, so net equals gross.
        /// </summary>
        public MovimentacaoCartaoTotais GetValoresTotaisCartaoById(int id)
        {
            string condicao = string.Empty;

            if (id != 0)
            {
                condicao = $" doc.fin08_id = {id} ";
            }

            string query = "SELECT " +
                         "CASE WHEN SUM(tit.fin03_valor) IS NULL THEN 0 ELSE SUM(tit.fin03_valor) END AS Valor " +
                         "FROM dbo.fin03_titulos tit " +
                         "INNER JOIN dbo.fin10_documentofinanceiroinfo doc ON tit.fin10_id = doc.fin10_id ";
            if (!string.IsNullOrEmpty(condicao))
            {
                query += "WHERE " + condicao + " ";
            }
            decimal totalValorBruto = base.QueryFirstOrDefault<decimal>(query);

            // The Contains check tells whether the base query already has a WHERE, which is true
            // only when an id was given.
            string queryTotalConciliado = query + (query.Contains("WHERE ") ? " AND " : " WHERE ") + " doc.fin10_dataconciliacao IS NOT NULL";
            string queryTotalAberto = query + (query.Contains("WHERE ") ? " AND " : " WHERE ") + " doc.fin10_dataconciliacao IS NULL";

            decimal totalAcrescimo = GetValorTotalLancamentosCartao(id, "ACR");
            decimal totalDesconto = GetValorTotalLancamentosCartao(id, "DES");
            decimal totalJuros = GetValorTotalLancamentosCartao(id, "JUR");

            return new MovimentacaoCartaoTotais()
            {
                TotalAberto = base.QueryFirstOrDefault<decimal>(queryTotalAberto),
                TotalAcrescimo = totalAcrescimo,
                TotalDesconto = totalDesconto,
                TotalConciliado = base.QueryFirstOrDefault<decimal>(queryTotalConciliado),
                TotalValorBruto = totalValorBruto,
                TotalValorJuros = totalJuros,
                TotalValorLiquido = totalValorBruto - totalJuros - totalDesconto + totalAcrescimo
            };
        }

        /// <summary>
        /// Finds the recorded title matching one statement line. Candidates belong to the company,
        /// are neither in processing nor removed from the box, and have the same installment
        /// number, with 0 read as 1. Their gross must lie within one unit (50.00 accepts 49.00 to
        /// 51.00), and their launch date must fall on the sale day or the day after.
        /// </summary>
        public MovimentacaoCartaoConciliacao LocalizarMovimentacaoCartaoSistema(string empresaId, string autorizacao, string nsu, int parcela, decimal valor, DateTime dataVenda)
        {
            if (nsu.Contains("435601")) Console.Write($"Achei: {nsu}!");
            if (parcela == 0) parcela = 1;
            decimal vLess = valor - decimal.One;
            decimal vPlus = valor + decimal.One;
            string queryPadrao = "SELECT TOP(1) " +
                       "tit.fin03_id AS Id " +
                       ",doc.fin10_autorizacao AS Autorizacao " +
                       ",doc.fin05_id AS CaixaId " +
                       ",doc.fin08_id AS CartaoId " +
                       ",UPPER(doc.fin10_cartaonome) AS CartaoNome " +
                       ",tit.fin03_datalancamento AS DataMovimento " +
                       ",tit.fin03_datapagamento AS DataCompensacao " +
                       ",tit.fin03_dataconciliacao AS DataConciliacao " +
                       ",tit.fin03_datavencimento AS DataVencimento " +
                       ",doc.fin10_numeroParcela AS NumeroParcela " +
                       ",doc.fin10_nsu AS NSU " +
                       ",CAST(tit.seg02_id AS VARCHAR(MAX)) AS OperadorId" +
                       ",tit.fin03_situacao AS Situacao " +
                       ",car.fin08_taxaadministrativa AS TaxaContratada " +
                       ",CAST(tit.fin03_valor AS DECIMAL(18,2)) AS Valor " +
                       "FROM dbo.fin03_titulos tit " +
                       "INNER JOIN dbo.fin10_documentofinanceiroinfo doc ON tit.fin10_id = doc.fin10_id " +
                       "INNER JOIN dbo.fin08_cartoes car ON car.fin08_id = doc.fin08_id " +
                      $"WHERE tit.fin03_processamentoemandamento = 0 " +
                       "AND tit.fin03_removidocaixa = 0 " +
                       "AND tit.ent01_empresaid = @empresaId " +
                      $"AND doc.fin10_numeroParcela = {parcela} " +
                       "AND tit.fin03_valor >= " + vLess.ToSql() + " AND tit.fin03_valor <= " + vPlus.ToSql() + " " +
                      $"AND CAST(tit.fin03_datalancamento AS DATE) BETWEEN '{dataVenda:yyyy-MM-dd}' AND '{dataVenda.AddDays(1):yyyy-MM-dd}' " +
                       "{filter}" +
                       "ORDER BY tit.fin03_datalancamento DESC";

            // Runs the base query with up to three filters in turn and returns the first hit.
            // First sValue1 is matched against the stored NSU together with sValue2 against the
            // stored authorization. Then the NSU filter is tried alone, then the authorization
            // filter alone.
            MovimentacaoCartaoConciliacao BuscarMovimentacao(string sValue1, string sValue2, bool iscontains = false, bool isLastSizeDigits = false)
            {
                // A blank value becomes a single space, so the LIKE parameter is never empty.
                // Numeric values lose their leading zeros, so '000123' is compared as '123'.
                sValue1 = sValue1.Trim() == string.Empty ? " " : sValue1;
                if (sValue1.IsNumeric()) sValue1 = sValue1.TrimStart('0');

                sValue2 = sValue2.Trim() == string.Empty ? " " : sValue2;
                if (sValue2.IsNumeric()) sValue2 = sValue2.TrimStart('0');

                // Contains mode wraps the value in % wildcards, but only for values of 6 or more
                // characters; shorter values stay an exact match. With isLastSizeDigits, only the
                // last 6 characters are wrapped: '12345678' becomes '%345678%'.
                bool contains = iscontains && !(sValue1.Length < 6);
                string valorNsu = contains && isLastSizeDigits ? sValue1.Right(6) : sValue1;
                valorNsu = contains ? $"%{valorNsu}%" : valorNsu;
                // PATINDEX('%[^0]%', nsu + '.') finds the first non-zero character, so SUBSTRING
                // drops the stored value's leading zeros. '000123' becomes '123', and '000'
                // becomes empty because the match falls on the added '.'. Stored values of '0' or
                // '' never match.
                string nsuFilter = " AND (UPPER(SUBSTRING(doc.fin10_nsu, PATINDEX('%[^0]%', doc.fin10_nsu + '.'), LEN(doc.fin10_nsu))) LIKE UPPER(@valorNsu)) " +
                                  " AND (doc.fin10_nsu <> '0') " +
                                  " AND (doc.fin10_nsu <> '')";

                contains = iscontains && !(sValue2.Length < 6);
                string valorAutorizacao = contains && isLastSizeDigits ? sValue2.Right(6) : sValue2;
                valorAutorizacao = contains ? $"%{valorAutorizacao}%" : valorAutorizacao;
                string autFilter = " AND (UPPER(SUBSTRING(doc.fin10_autorizacao, PATINDEX('%[^0]%', doc.fin10_autorizacao + '.'), LEN(doc.fin10_autorizacao))) LIKE UPPER(@valorAutorizacao)) " +
                                   " AND (doc.fin10_autorizacao <> '0') " +
                                   " AND (doc.fin10_autorizacao <> '')";

                var parametros = new { empresaId, valorNsu, valorAutorizacao };
                // All three attempts use the same parameters; only the {filter} placeholder in the
                // base query changes.
                var p = base.QueryFirstOrDefault<MovimentacaoCartaoConciliacao>(queryPadrao.Replace("{filter}", nsuFilter + autFilter), parametros);
                if (p != null)
                {
                    return p;
                }
                p = base.QueryFirstOrDefault<MovimentacaoCartaoConciliacao>(queryPadrao.Replace("{filter}", nsuFilter), parametros);
                if (p != null)
                {
                    return p;
                }
                p = base.QueryFirstOrDefault<MovimentacaoCartaoConciliacao>(queryPadrao.Replace("{filter}", autFilter), parametros);
                return p;
            }

            // Up to six searches stop at the first hit. Each comes in a direct and a swapped form,
            // where the NSU text is tried against the stored authorization and vice versa. The
            // order is exact first, then contains, then contains on the last 6 characters.
            MovimentacaoCartaoConciliacao itemExiste = BuscarMovimentacao(nsu, autorizacao, false, false);
            if (itemExiste == null) //Tenta buscar pelos valores de maneira reversa...
            {
                itemExiste = BuscarMovimentacao(autorizacao, nsu, false, false);
            }
            if (itemExiste == null) //Tenta buscar pelos valores com contains...
            {
                itemExiste = BuscarMovimentacao(nsu, autorizacao, true, false);
            }
            if (itemExiste == null) //Tenta buscar pelos valores de maneira reversa com contains...
            {
                itemExiste = BuscarMovimentacao(autorizacao, nsu, true, false);
            }
            //Tenta pegar os 6 últimos
            if (itemExiste == null)
            {
                itemExiste = BuscarMovimentacao(nsu, autorizacao, true, true);
            }
            if (itemExiste == null) //Tenta buscar pelos valores de maneira reversa e 6 últimos...
            {
                itemExiste = BuscarMovimentacao(autorizacao, nsu, true, true);
            }
            //Transforma o item em processamento...
            if (itemExiste != null)
            {
                // A found title is flagged as in processing, (id, true, true) setting the flag on
                // that title alone. No later line can take it until
                // GerarDadosArquivoImportacaoCartao clears the flags.
                AlteraSituacao(itemExiste.Id, true, true);
            }
            return itemExiste;
        }

        /// <summary>
        /// Finds a card by company, type code and exact name, with single quotes doubled in both
        /// texts.
        /// </summary>
        public Cartao SearchTypedDF(Guid empresaid, string tipo, string nome)
        {
            string sql = Cartao.GetSqlQuery() + " WHERE " +
                         $"fc.ent01_empresaid = '{empresaid}' " +
                         $"AND fc.tip16_id = '{tipo?.Replace("'", "''")}' AND fc.fin08_nome = '{nome?.Replace("'", "''")}' " +
                          "FOR JSON PATH, WITHOUT_ARRAY_WRAPPER;";
            return base.JsonQuery<Cartao>(sql);
        }

        /// <summary>
        /// Lists the company's cards from View_List_Cartoes. auxiliar is compared with
        /// IsDesativado, so the default 0 selects cards whose flag is 0.
        /// </summary>
        public ODataSource<CartaoList> ODataList(string empresaId, ODataQueryOptions<CartaoList> options, int auxiliar = 0)
        {
            var query = "SELECT a.Id AS Id ,a.BandeiraDfe AS BandeiraDfe ,a.CC AS CC ,a.Fornecedor AS Fornecedor" +
                        " ,a.Nome AS Nome ,a.Saldo AS Saldo ,a.TaxaAdm AS TaxaAdm ,a.TipoCartao AS TipoCartao FROM" +
                        $" [View_List_Cartoes] a WHERE (a.EmpresaId = '{empresaId?.Replace("'", "''")}') " +
                        $"AND (a.IsDesativado = {auxiliar}) ORDER BY a.Nome ASC";
            return base.ToODataSource(query, options);
        }

        /// <summary>
        /// Navigation properties are cleared so each association is saved with its key values only.
        /// Associations with CartaoId 0 or less are skipped, and the method returns true whenever
        /// nothing throws.
        /// </summary>
        public bool SetOperadoraCartaoXCartaoId(List<REL28_FIN08XOperadorasCartao> associacoes)
        {
            foreach (REL28_FIN08XOperadorasCartao item in associacoes)
            {
                item.Cartao = null;
                item.Entidade = null;
                if (item.CartaoId > 0)
                    base.AddOrUpdate(item, null);
            }
            return true;
        }
    }
}
