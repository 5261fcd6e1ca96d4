/*
 * Keeps card reconciliation providers in the database and pulls their sales or payment movements
 * into an ImportacaoCartao for a given company. AddOrUpdate saves a provider and then rewrites
 * which card records in fin08_cartoes point to it. Delete refuses to remove a provider while any
 * card still points to it. GetConciliadoraMovimentacao checks the provider's two access keys,
 * calls cartoesRep.AlteraSituacao, and dispatches by provider name and movement type to one of
 * four private builders. Each builder fetches remote rows, matches each row to a system card
 * movement through the shared, lazily created CartoesRepository, and sums gross and net totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Dapper;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Proxy;
using FenteDex.BaseModels.Sistema;
using FenteDex.ConciliadoraCartaoHelpers.BoaVista.Consultas;
using FenteDex.Library.Extensions;
using FenteDex.Repository.Financeiro;

namespace FenteDex.Repository.Sistema
{
    public class ConciliadorasCartaoRepository : RepositoryBase<ConciliadoraCartao>
    {
        /// <summary>
        /// Backing field for cartoesRep; it stays null until the property is first read.
        /// </summary>
        private CartoesRepository _cartoesRep;

        /// <summary>
        /// Passes null to the RepositoryBase constructor; nothing else is set up here.
        /// </summary>
        public ConciliadorasCartaoRepository() : base(null)
        {
        }

        /// <summary>
        /// Saves the provider and resynchronises its card links; it returns true whatever
        /// base.AddOrUpdate returns.
        /// </summary>
        public override object AddOrUpdate(ConciliadoraCartao entity)
        {
            // Runs before the link updates, so the SQL below uses entity.Id as it stands after the
            // base save.
            base.AddOrUpdate(entity);

            //Desassociar Cartões (Sistema)
            var parametrosConciliadora = new DynamicParameters();
            parametrosConciliadora.Add("conciliadoraId", entity.Id);
            // Every card that currently points at this provider is cleared first, so a card
            // dropped from CartoesVinculados loses its link. With an empty list, all links are
            // removed and none are set. Without this step, removed cards would keep pointing here.
            base.ExecuteSqlCommand("UPDATE fin08_cartoes SET sis14_id = NULL WHERE sis14_id = @conciliadoraId", CommandType.Text, parametrosConciliadora);

            //Associar Cartões (Sistema)
            foreach (var item in entity.CartoesVinculados)
            {
                // Each card gets its own parameter set and its own UPDATE, so linking n cards
                // issues n statements after the clearing one. A null CartoesVinculados throws
                // NullReferenceException at the foreach, after the clearing has already run.
                var parametrosCartao = new DynamicParameters();
                parametrosCartao.Add("conciliadoraId", entity.Id);
                parametrosCartao.Add("cartaoId", item.Id);
                // Sets the link where fin08_id matches. A card id listed twice just runs the same
                // update twice, with the same result.
                base.ExecuteSqlCommand("UPDATE fin08_cartoes SET sis14_id = @conciliadoraId WHERE fin08_id = @cartaoId", CommandType.Text, parametrosCartao);
            }

            // Commits pending context changes once the raw SQL statements have run.
            this.ModelContext.SaveChanges();
            return true;
        }

        /// <summary>
        /// Refuses to delete a provider still referenced by a card. An id that Find does not
        /// resolve skips the check and goes straight to base.Delete.
        /// </summary>
        public override bool Delete(string id)
        {
            var conciliadora = Find(id);
            if (conciliadora != null)
            {
                // Checks the Cartoes set for any card whose ConciliadoraCartaoId matches; a single
                // match is enough to block the delete.
                if (ModelContext.Cartoes.Any(c => c.ConciliadoraCartaoId == conciliadora.Id))
                {
                    throw new Exception($"Não é possível excluir, cartão vinculado a conciliadora!");
                }
            }

            return base.Delete(id);
        }

        /// <summary>
        /// Returns a projection of one provider by numeric id, or null when none matches; empresaid
        /// is not used.
        /// </summary>
        public override object Search(Guid? empresaid, params object[] keyValues)
        {
            // Only the first key value is read, through its string form: a key of "12" or 12 both
            // give 12. A non-numeric value throws FormatException, and an empty keyValues throws
            // IndexOutOfRangeException.
            int id = int.Parse(keyValues[0].ToString());
            // The anonymous type carries Id, Cartoes, both access keys, Desativado, Nome and
            // UrlWebService, so callers get an object rather than a ConciliadoraCartao.
            return this.ModelContext.ConciliadorasCartao.Where(e => e.Id == id).Select(e => new { e.Id, e.Cartoes, e.ChaveAcessoRefoId, e.ChaveSecretaAPIKey, e.Desativado, e.Nome, e.UrlWebService }).FirstOrDefault();
        }

        #region Repositórios
        /// <summary>
        /// Created on first read and then reused for the life of this repository, so every builder
        /// below shares one CartoesRepository.
        /// </summary>
        public CartoesRepository cartoesRep
        {
            get
            {
                if (_cartoesRep == null) { _cartoesRep = new CartoesRepository(); }
                return _cartoesRep;
            }
        }
        #endregion

        #region Consultas genericas

        /// <summary>
        /// Método que consulta no banco as conciliadoras de cartão já pré-cadastradas no sistema.
        /// </summary>
        /// <returns>Retorno: Lista de conciliadoras de cartão.</returns>
        public List<ConciliadoraCartao> GetConciliadorasCartao(bool somenteAtivas = false)
        {
            // Only Id and Nome are filled in each returned ConciliadoraCartao. Nome comes back
            // upper-cased, while the sort uses the stored name.
            string sql = "SELECT cc.sis14_id AS Id ,UPPER(cc.sis14_nome) AS Nome FROM dbo.sis14_conciliadorascartao cc ";
            // With somenteAtivas, rows whose sis14_desativado is not 0 are left out; by default
            // all providers are returned. The trailing spaces keep the appended fragments apart.
            if (somenteAtivas) { sql += "WHERE cc.sis14_desativado = 0 "; }
            sql += "ORDER BY cc.sis14_nome ";
            return Query<ConciliadoraCartao>(sql).ToList();
        }

        /// <summary>
        /// https://www.boavistaservicos.com.br/wp-content/uploads/2018/10/Documentação-API-Rest-v16.4.pdf
        /// </summary>
        /// <param name="conciliadoraId">Id da conciliadora a ser consultada</param>
        /// <param name="dataInicial">Data inicial do período a ser consultado. Período máximo de 3 meses, a partir da data atual.</param>
        /// <param name="dataFinal">Data final do período a ser consultado. Período máximo de 3 meses, a partir da data atual.</param>
        /// <returns>Retorno: Movimentação importada da conciliadora de cartão.</returns>
        public ImportacaoCartao GetConciliadoraMovimentacao(Guid empresaId, int conciliadoraId, DateTime dataInicial, DateTime dataFinal, string tipoMovimentacao)
        {
            // Throws when no provider has this id. Both keys are then required, and an empty
            // string counts as missing just like null.
            var conciliadora = ModelContext.ConciliadorasCartao.FirstOrDefault(c => c.Id == conciliadoraId) ?? throw new Exception("Conciliadora de cartão não localizada");
            if (string.IsNullOrEmpty(conciliadora.ChaveAcessoRefoId) || string.IsNullOrEmpty(conciliadora.ChaveSecretaAPIKey))
            {
                throw new Exception("Conciliadora de cartão não parametrizada");
            }

            // Runs before the type check, so it happens even when the type or provider name turns
            // out to be unsupported and an exception follows.
            cartoesRep.AlteraSituacao(0, true, false);
            // The type codes are compared case-sensitively: only "P" for payments and "V" for
            // sales are handled. "p" or any other value reaches the final exception.
            if (tipoMovimentacao == "P")
            {
                // The provider name is upper-cased before matching, so a stored name in any letter
                // case matches its upper-case label. A null Nome throws NullReferenceException
                // here.
                switch (conciliadora.Nome.ToUpper())
                {
                    case "BOA VISTA":
                        return GetBoaVistaMovimentacaoPagamentos(empresaId, dataInicial, dataFinal, conciliadora);
                    case "CONCILIADORA":
                        // This branch passes the company id as a string; the builder it calls does
                        // not load the company record.
                        return GetConciliadoraMovimentacaoPagamentos(empresaId.ToString(), dataInicial, dataFinal, conciliadora);
                    default:
                        throw new Exception("Consulta de pagamentos para a conciliadora informada não implementado!");
                }
            }
            else if (tipoMovimentacao == "V")
            {
                switch (conciliadora.Nome.ToUpper())
                {
                    case "BOA VISTA":
                        return GetBoaVistaMovimentacaoVendas(empresaId, dataInicial, dataFinal, conciliadora);
                    case "CONCILIADORA":
                        return GetConciliadoraMovimentacaoVendas(empresaId.ToString(), dataInicial, dataFinal, conciliadora);
                    default:
                        throw new Exception("Consulta de pagamentos para a conciliadora informada não implementado!");
                }
            }
            else
            {
                throw new Exception("Tipo de movimentação para conciliadora não implementado");
            }
        }

        /// <summary>
        /// https://www.boavistaservicos.com.br/wp-content/uploads/2018/10/Documentação-API-Rest-v16.4.pdf
        /// </summary>
        /// <param name="dataInicial">Data inicial do período a ser consultado. Período máximo de 3 meses, a partir da data atual.</param>
        /// <param name="dataFinal">Data final do período a ser consultado. Período máximo de 3 meses, a partir da data atual.</param>
        /// <param name="conciliadora">Conciliadora a ser consultada</param>
        /// <returns>Retorno: Movimentação de pagamentos importada da conciliadora de cartão.</returns>
        private ImportacaoCartao GetBoaVistaMovimentacaoPagamentos(Guid empresaId, DateTime dataInicial, DateTime dataFinal, ConciliadoraCartao conciliadora)
        {
            try
            {
                // The company must exist. Its Codigo, stripped by RemoveSpecialChars, is the
                // identifier sent to the remote query along with the provider's two keys.
                var empresa = ModelContext.Entidades.FirstOrDefault(e => e.Id == empresaId) ?? throw new Exception("Empresa não localizada");
                var pagamentos = BoaVistaConsultas.GetMovimentacaoPagamentos(conciliadora.ChaveAcessoRefoId, conciliadora.ChaveSecretaAPIKey, empresa.Codigo.RemoveSpecialChars(), dataInicial, dataFinal);
                // A null response, a missing pagamentos or pagamento node, or an empty list all
                // count as no movement and throw. That throw is itself caught below and wrapped.
                if (pagamentos == null || (pagamentos.pagamentos?.pagamento?.Count ?? 0) == 0) { throw new Exception("Movimentações não foram localizadas no período informado!"); }

                // Quantidade is the remote row count, which equals the number of Detalhes because
                // the loop adds one detail per row.
                var importacao = new ImportacaoCartao
                {
                    DataInicial = dataInicial,
                    DataFinal = dataFinal,
                    Detalhes = new List<ImportacaoCartaoDetalhes>(),
                    Quantidade = pagamentos.pagamentos.pagamento.Count
                };

                decimal totalBruto = 0;
                decimal totalLiquido = 0;

                // Rows are processed in dataVenda order, so Detalhes come out in that order.
                foreach (var pagamento in pagamentos.pagamentos.pagamento.OrderBy(o => o.dataVenda))
                {
                    // Leading zeros are stripped before matching: autorizacao "000123" becomes
                    // "123", and an all-zero value such as "000" becomes an empty string. Parcela
                    // is converted to a short and the gross value to decimal, and
                    // importacao.DataInicial is the date handed to the lookup. A null return means
                    // no matching system movement was found.
                    var localizado = cartoesRep.LocalizarMovimentacaoCartaoSistema(empresaId.ToString(), pagamento.autorizacao.TrimStart('0'), pagamento.nsu.TrimStart('0'), Convert.ToInt16(pagamento.parcela),
                                                                                   Convert.ToDecimal(pagamento.valorBruto), importacao.DataInicial);

                    // Id, CartaoId, CartaoNome and OperadorId come from the matched movement; with
                    // no match, Id is 0 and the others are null. Compensado and Conciliado are
                    // true only when a match has the respective date set. DataVencimento repeats
                    // dataPagamento. Operadora reads like "<bandeira> - Credito [modoCaptura]"
                    // when produto is "C", and any other produto gives "Débito". A parcela of 0
                    // becomes 1 for both NumeroParcela and QuantidadeParcelas.
                    importacao.Detalhes.Add(new ImportacaoCartaoDetalhes
                    {
                        Id = localizado != null ? localizado.Id : 0,
                        Autorizacao = pagamento.autorizacao,
                        CartaoId = localizado?.CartaoId,
                        CartaoNome = localizado?.CartaoNome,
                        Compensado = localizado != null && localizado.DataCompensacao != null,
                        Conciliado = localizado != null && localizado.DataConciliacao != null,
                        DataMovimento = Convert.ToDateTime(pagamento.dataVenda),
                        DataPagamento = Convert.ToDateTime(pagamento.dataPagamento),
                        DataVencimento = Convert.ToDateTime(pagamento.dataPagamento),
                        NSU = pagamento.nsu,
                        OperadorId = localizado?.OperadorId,
                        Operadora = $"{BoaVistaConsultas.GetBandeira(Convert.ToInt32(pagamento.bandeira))} - {(pagamento.produto == "C" ? "Credito" : "Débito")} [{pagamento.modoCaptura}]",
                        NumeroParcela = Convert.ToInt16(pagamento.parcela) == 0 ? 1 : Convert.ToInt16(pagamento.parcela),
                        QuantidadeParcelas = Convert.ToInt16(pagamento.parcela) == 0 ? 1 : Convert.ToInt16(pagamento.parcela),
                        Localizado = localizado != null,
                        ValorBruto = Convert.ToDecimal(pagamento.valorBruto),
                        ValorLiquido = Convert.ToDecimal(pagamento.valorLiquido),
                    });

                    // Totals use the same converted values as the detail row: rows of 100.00 and
                    // 50.50 gross give a ValorTotalBruto of 150.50.
                    totalBruto += Convert.ToDecimal(pagamento.valorBruto);
                    totalLiquido += Convert.ToDecimal(pagamento.valorLiquido);
                }

                importacao.ValorTotalBruto = totalBruto;
                importacao.ValorTotalLiquido = totalLiquido;

                return importacao;
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including the not-found and empty-result cases
                // above, is rethrown as a new Exception. Its message is this prefix followed by
                // FullMessageException of the original, and the original is not attached as
                // InnerException.
                throw new Exception("Ocorreu um erro ao consultar a movimentação de pagamentos da conciliadora de cartão.\n" + ex.FullMessageException());
            }
        }

        /// <summary>
        /// https://www.boavistaservicos.com.br/wp-content/uploads/2018/10/Documentação-API-Rest-v16.4.pdf
        /// </summary>
        /// <param name="dataInicial">Data inicial do período a ser consultado. Período máximo de 3 meses, a partir da data atual.</param>
        /// <param name="dataFinal">Data final do período a ser consultado. Período máximo de 3 meses, a partir da data atual.</param>
        /// <param name="conciliadora">Conciliadora a ser consultada</param>
        /// <returns>Retorno: Movimentação de vendas importada da conciliadora de cartão.</returns>
        private ImportacaoCartao GetBoaVistaMovimentacaoVendas(Guid empresaId, DateTime dataInicial, DateTime dataFinal, ConciliadoraCartao conciliadora)
        {
            try
            {
                // Same company lookup as the payment builder; sales use GetMovimentacaoVendas with
                // the same arguments.
                var empresa = ModelContext.Entidades.FirstOrDefault(e => e.Id == empresaId) ?? throw new Exception("Empresa não localizada");
                var vendas = BoaVistaConsultas.GetMovimentacaoVendas(conciliadora.ChaveAcessoRefoId, conciliadora.ChaveSecretaAPIKey, empresa.Codigo.RemoveSpecialChars(), dataInicial, dataFinal);
                // A null response, missing nodes or an empty venda list all throw and are wrapped
                // below.
                if (vendas == null || (vendas.vendas?.venda?.Count ?? 0) == 0) { throw new Exception("Movimentações não foram localizadas no período informado!"); }

                var importacao = new ImportacaoCartao
                {
                    DataInicial = dataInicial,
                    DataFinal = dataFinal,
                    Detalhes = new List<ImportacaoCartaoDetalhes>(),
                    Quantidade = vendas.vendas.venda.Count
                };

                decimal totalBruto = 0;
                decimal totalLiquido = 0;

                foreach (var venda in vendas.vendas.venda.OrderBy(o => o.dataVenda))
                {
                    // Sales are matched with the installment fixed at 1 and valorVenda as the
                    // gross value, after the same leading-zero stripping.
                    var localizado = cartoesRep.LocalizarMovimentacaoCartaoSistema(empresaId.ToString(), venda.autorizacao.TrimStart('0'), venda.nsu.TrimStart('0'), 1, Convert.ToDecimal(venda.valorVenda), importacao.DataInicial);

                    // The detail uses dataCredito for both the payment and due dates, fixes
                    // NumeroParcela and QuantidadeParcelas at 1, and takes the net value from
                    // valorLiquidoVenda.
                    importacao.Detalhes.Add(new ImportacaoCartaoDetalhes
                    {
                        Id = localizado != null ? localizado.Id : 0,
                        Autorizacao = venda.autorizacao,
                        CartaoId = localizado?.CartaoId,
                        CartaoNome = localizado?.CartaoNome,
                        Compensado = localizado != null && localizado.DataCompensacao != null,
                        Conciliado = localizado != null && localizado.DataConciliacao != null,
                        DataMovimento = Convert.ToDateTime(venda.dataVenda),
                        DataPagamento = Convert.ToDateTime(venda.dataCredito),
                        DataVencimento = Convert.ToDateTime(venda.dataCredito),
                        NSU = venda.nsu,
                        Operadora = $"{BoaVistaConsultas.GetBandeira(Convert.ToInt32(venda.bandeira))} - {(venda.produto == "C" ? "Credito" : "Débito")} [{venda.modoCaptura}]",
                        OperadorId = localizado?.OperadorId,
                        NumeroParcela = 1,
                        QuantidadeParcelas = 1,
                        Localizado = localizado != null,
                        ValorBruto = Convert.ToDecimal(venda.valorVenda),
                        ValorLiquido = Convert.ToDecimal(venda.valorLiquidoVenda),
                    });

                    // Totals sum valorVenda and valorLiquidoVenda, the same values written to each
                    // row.
                    totalBruto += Convert.ToDecimal(venda.valorVenda);
                    totalLiquido += Convert.ToDecimal(venda.valorLiquidoVenda);
                }

                importacao.ValorTotalBruto = totalBruto;
                importacao.ValorTotalLiquido = totalLiquido;

                return importacao;
            }
            catch (Exception ex)
            {
                // Wraps any failure with this prefix and FullMessageException of the original.
                throw new Exception("Ocorreu um erro ao consultar a movimentação de pagamentos da conciliadora de cartão.\n" + ex.FullMessageException());
            }
        }

        /// <summary>
        /// https://www.conciliadoradecartoes.com.br/api/doc-produto/#2.1-movimentacao-financeira
        /// </summary>
        /// <param name="dataInicial">Data inicial do período a ser consultado.</param>
        /// <param name="dataFinal">Data final do período a ser consultado.</param>
        /// <param name="conciliadora">Conciliadora a ser consultada</param>
        /// <returns>Retorno: Movimentação de pagamentos importada da conciliadora de cartão.</returns>
        private ImportacaoCartao GetConciliadoraMovimentacaoPagamentos(string empresaId, DateTime dataInicial, DateTime dataFinal, ConciliadoraCartao conciliadora)
        {
            try
            {
                // This provider is queried with only the two keys and the dates. No company record
                // is read, and empresaId is used only for matching.
                var pagamentos = ConciliadoraConsultas.GetMovimentacaoPagamentos(conciliadora.ChaveAcessoRefoId, conciliadora.ChaveSecretaAPIKey, dataInicial, dataFinal);
                // A null or empty value list throws. If the response object itself is null,
                // reading value throws NullReferenceException, which the catch also wraps.
                if (pagamentos.value == null || pagamentos.value.Count == 0) { throw new Exception("Movimentações não foram localizadas no período informado!"); }

                var importacao = new ImportacaoCartao
                {
                    DataInicial = dataInicial,
                    DataFinal = dataFinal,
                    Detalhes = new List<ImportacaoCartaoDetalhes>(),
                    Quantidade = pagamentos.value.Count
                };

                decimal totalBruto = 0;
                decimal totalLiquido = 0;

                foreach (var pagamento in pagamentos.value.OrderBy(o => o.DataVenda))
                {
                    // Parcela is passed as given. A missing ValorBruto becomes 0 through
                    // GetValueOrDefault, so the lookup then searches for a zero value.
                    var localizado = cartoesRep.LocalizarMovimentacaoCartaoSistema(empresaId, pagamento.Autorizacao.TrimStart('0'), pagamento.Nsu.TrimStart('0'), pagamento.Parcela, pagamento.ValorBruto.GetValueOrDefault(), importacao.DataInicial);

                    // Unlike the other provider, Operadora is the Produto text as sent,
                    // DataVencimento is DataPrevistaPagamento, and QuantidadeParcelas comes from
                    // TotalParcelas. A 0 in Parcela or TotalParcelas becomes 1.
                    importacao.Detalhes.Add(new ImportacaoCartaoDetalhes
                    {
                        Id = localizado != null ? localizado.Id : 0,
                        Autorizacao = pagamento.Autorizacao,
                        CartaoId = localizado?.CartaoId,
                        CartaoNome = localizado?.CartaoNome,
                        Compensado = localizado != null && localizado.DataCompensacao != null,
                        Conciliado = localizado != null && localizado.DataConciliacao != null,
                        DataMovimento = Convert.ToDateTime(pagamento.DataVenda),
                        DataPagamento = Convert.ToDateTime(pagamento.DataPagamento),
                        DataVencimento = Convert.ToDateTime(pagamento.DataPrevistaPagamento),
                        NSU = pagamento.Nsu,
                        Operadora = pagamento.Produto,
                        OperadorId = localizado?.OperadorId,
                        NumeroParcela = pagamento.Parcela == 0 ? 1 : pagamento.Parcela,
                        QuantidadeParcelas = pagamento.TotalParcelas == 0 ? 1 : pagamento.TotalParcelas,
                        Localizado = localizado != null,
                        ValorBruto = pagamento.ValorBruto.GetValueOrDefault(),
                        ValorLiquido = pagamento.ValorLiquidoVenda.GetValueOrDefault()
                    });

                    // Missing values add 0: gross values of 80.00 and null total 80.00.
                    totalBruto += pagamento.ValorBruto.GetValueOrDefault();
                    totalLiquido += pagamento.ValorLiquidoVenda.GetValueOrDefault();
                }

                importacao.ValorTotalBruto = totalBruto;
                importacao.ValorTotalLiquido = totalLiquido;

                return importacao;
            }
            catch (Exception ex)
            {
                throw new Exception("Ocorreu um erro ao consultar a movimentação de pagamentos da conciliadora de cartão.\n" + ex.FullMessageException());
            }
        }

        /// <summary>
        /// https://www.conciliadoradecartoes.com.br/api/doc-produto/#2.1-movimentacao-financeira
        /// </summary>
        /// <param name="dataInicial">Data inicial do período a ser consultado.</param>
        /// <param name="dataFinal">Data final do período a ser consultado.</param>
        /// <param name="conciliadora">Conciliadora a ser consultada</param>
        /// <returns>Retorno: Movimentação de vendas importada da conciliadora de cartão.</returns>
        private ImportacaoCartao GetConciliadoraMovimentacaoVendas(string empresaId, DateTime dataInicial, DateTime dataFinal, ConciliadoraCartao conciliadora)
        {
            try
            {
                // Same call shape as the payment builder, using GetMovimentacaoVendas.
                var vendas = ConciliadoraConsultas.GetMovimentacaoVendas(conciliadora.ChaveAcessoRefoId, conciliadora.ChaveSecretaAPIKey, dataInicial, dataFinal);
                if (vendas.value == null || vendas.value.Count == 0) { throw new Exception("Movimentações não foram localizadas no período informado!"); }

                var importacao = new ImportacaoCartao
                {
                    DataInicial = dataInicial,
                    DataFinal = dataFinal,
                    Detalhes = new List<ImportacaoCartaoDetalhes>(),
                    Quantidade = vendas.value.Count
                };

                decimal totalBruto = 0;
                decimal totalLiquido = 0;

                foreach (var venda in vendas.value.OrderBy(o => o.DataVenda))
                {
                    // Matching uses this row's Parcela and ValorBruto, with 0 for a missing gross
                    // value.
                    var localizado = cartoesRep.LocalizarMovimentacaoCartaoSistema(empresaId, venda.Autorizacao.TrimStart('0'), venda.Nsu.TrimStart('0'), venda.Parcela, venda.ValorBruto.GetValueOrDefault(), importacao.DataInicial);

                    // The net value here comes from ValorLiquido and the due date from
                    // DataPrevistaPagto; a zero Parcela or TotalParcelas is again shown as 1.
                    importacao.Detalhes.Add(new ImportacaoCartaoDetalhes
                    {
                        Id = localizado != null ? localizado.Id : 0,
                        Autorizacao = venda.Autorizacao,
                        CartaoId = localizado?.CartaoId,
                        CartaoNome = localizado?.CartaoNome,
                        Compensado = localizado != null && localizado.DataCompensacao != null,
                        Conciliado = localizado != null && localizado.DataConciliacao != null,
                        DataMovimento = Convert.ToDateTime(venda.DataVenda),
                        DataPagamento = Convert.ToDateTime(venda.DataPagamento),
                        DataVencimento = Convert.ToDateTime(venda.DataPrevistaPagto),
                        NSU = venda.Nsu,
                        Operadora = venda.Produto,
                        OperadorId = localizado?.OperadorId,
                        NumeroParcela = venda.Parcela == 0 ? 1 : venda.Parcela,
                        QuantidadeParcelas = venda.TotalParcelas == 0 ? 1 : venda.TotalParcelas,
                        Localizado = localizado != null,
                        ValorBruto = venda.ValorBruto.GetValueOrDefault(),
                        ValorLiquido = venda.ValorLiquido.GetValueOrDefault()
                    });

                    // Totals add 0 for any missing gross or net value.
                    totalBruto += venda.ValorBruto.GetValueOrDefault();
                    totalLiquido += venda.ValorLiquido.GetValueOrDefault();
                }

                importacao.ValorTotalBruto = totalBruto;
                importacao.ValorTotalLiquido = totalLiquido;

                return importacao;
            }
            catch (Exception ex)
            {
                // Same wrapping as the other builders, with the sales wording in the prefix.
                throw new Exception("Ocorreu um erro ao consultar a movimentação de vendas da conciliadora de cartão.\n" + ex.FullMessageException());
            }
        }
        #endregion
    }
}
