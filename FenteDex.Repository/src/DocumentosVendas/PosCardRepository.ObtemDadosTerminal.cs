/*
 * Terminal-facing operations of the POS card repository, each keyed by a terminal id that
 * Obtem_IdEmpresa and Obtem_IdPdv resolve to a company and a PDV. ObtemDescontoOuAcrescimo
 * recomputes shares and discounts or surcharges on the order data it receives and returns that
 * same object. The ObtemDw methods pass cached transaction data to a PixRepository and copy the
 * print line width onto the result, and most of them then fill print data. Other methods look up
 * products, sales, terminals, card types and monitors, clean up card names, split amounts into
 * installments, report version info and build a receipt header.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.DocumentosVendas.PosCard;
using FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy;
using FenteDex.BaseModels.DocumentosVendas.PosCardData;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Produtos;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library;
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.Library.Enumerators;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using FenteDex.Library.Pay.Proxies;
using FenteDex.Repository.Entidades;
using FenteDex.Repository.Financeiro;
using FenteDex.Repository.Produtos;

namespace FenteDex.Repository.DocumentosVendas
{
    public partial class PosCardRepository : RepositoryCommom
    {
        #region [ObtemDescontoOuAcrescimo]
        /// <summary>
        /// Works in place on entradas and returns the same instance. Only payments that are neither
        /// authorized nor cancelled are recalculated, so finished payments keep their values.
        /// </summary>
        public object ObtemDescontoOuAcrescimo(string idterminal, PosCardData entradas, bool IsDescAcreUltimaFormaPgto = false)
        {
            ////Recupera variaveis
            var it = Obtem_IdEmpresa(idterminal).Value;
            // The terminal is fetched here, but nothing below reads it.
            var terminal = GetTerminalInfo(idterminal);

            //Zera variaveis
            entradas.Armaz_Pagamentos.Where(a => a.IsAutorizado == false && a.IsCancelado == false).ForEach((a, i) =>
            {
                // The share is taken over every payment, including authorized and cancelled ones,
                // so it needs a nonzero total. Example: 30 to pay out of a 100 total gives 0.30.
                a.PercentualNoTotal = a.Valor_Pagar / entradas.Armaz_Pagamentos.Sum(c => c.Valor_Pagar);
                a.Valor_AD = decimal.Zero;                                                              //Zera AD                
            });

            // Only sale items with no item-level AD and no wildcard card are reset; the others
            // keep their discount and surcharge.
            entradas.Armaz_Vendas.Where(a => a.Valor_AD_NoItem == decimal.Zero && a.IsCartaoCoringa == false).ForEach((a, i) =>
            {
                // Same share rule as for payments. Example: an item of 25 in a 200 sale gives
                // 0.125.
                a.PercentualNoTotal = (decimal)(a.Valor_Venda / entradas.Armaz_Vendas.Sum(b => b.Valor_Venda));
                a.Valor_Desconto = 0;                                               //Zera AD
                a.Valor_Acrescimo = 0;                                              //Zera AD
            });


            //Se é programa de fidelidade ai beleza
            //Senão é via cliente
            var CadastroCliente = entradas.Armaz_Clientes.FirstOrDefault(a => a.eOrigem == enum_TipoEntidade.ClienteNominal);
            var CadastroFornecedor = entradas.Armaz_Clientes.FirstOrDefault(a => a.eOrigem == enum_TipoEntidade.Fornecedor);
            // A nominal client wins over a supplier; with neither, the code is null and no
            // client-based AD is applied.
            string codigoCadastro = CadastroCliente != null ? CadastroCliente.Codigo : CadastroFornecedor?.Codigo;
            // A loyalty program takes precedence over a linked client or supplier. When neither
            // applies, the payment keeps the zero AD set above.
            foreach (var item in entradas.Armaz_Pagamentos.Where(a => a.IsAutorizado == false && a.IsCancelado == false))
            {
                /// Programa fidelidade
                if (entradas.Armaz_ProgramaFidelidade != null) SetDiscountOrAddition_ProgramaFidelidade(it, entradas, item);

                /// Cliente vinculado
                else if (codigoCadastro != null) SetDiscountOrAddition_Cliente(entradas, item, codigoCadastro);
            }

            ////Soma AD no ultimo pagamento
            if (IsDescAcreUltimaFormaPgto == true)
            {
                // Collects every pending AD before it is cleared, so the total can be moved onto a
                // single payment.
                var Valor_AD = entradas.Armaz_Pagamentos.Where(a => a.IsAutorizado == false && a.IsCancelado == false).Sum(a => a.Valor_AD);
                entradas.Armaz_Pagamentos.Where(a => a.IsAutorizado == false && a.IsCancelado == false).ForEach((a, i) =>
                {
                    a.Valor_AD = 0;   //Zera AD
                });

                // This is the last pending entry of the list, neither authorized nor cancelled.
                // Example: pending ADs of 1.50 and 2.00 become 0 and 0, and the last entry
                // gets 3.50.
                var ultimopagamento_adicionarAD = entradas.Armaz_Pagamentos.LastOrDefault(a => a.IsAutorizado == false && a.IsCancelado == false);
                // When no pending payment exists, the collected total is discarded and all pending
                // ADs stay at zero.
                if (ultimopagamento_adicionarAD != null) ultimopagamento_adicionarAD.Valor_AD = Valor_AD;
            }

            // Returned as object because callers get the same mutated PosCardData they passed in.
            return entradas;
        }
        #endregion

        #region [ObtemDwCancelamento]
        /// <summary>
        /// Sends a Pix cancellation for the cached transaction, then fills print data for the
        /// client and merchant receipts.
        /// </summary>
        public object ObtemDwCancelamento(string idterminal, ProxyTransacoes objcache)
        {
            using (var repo = new PixRepository())
            {
                var EmpresaId = Obtem_IdEmpresa(idterminal);
                // Falls back to the default PDV id of 0 when the terminal has no PDV.
                var PDVId = Obtem_IdPdv(idterminal).GetValueOrDefault();
                var objTransacao = repo.Cancelar(PDVId, EmpresaId.ToString(), objcache.ContaId, (int)objcache.eStatus, objcache.NSU, objcache.ValorLiquido, objcache.IDTransacao);
                // The line width comes from the cache so that Obtem_DataPrint can format the
                // receipts to the terminal's paper.
                objTransacao.TamanhoLinha = objcache.TamanhoLinha;
                Obtem_DataPrint(idterminal, objTransacao);                                     //Imprime TEF cliente e estabelecimento

                return objTransacao;
            }
        }
        #endregion

        #region [ObtemDwCobranca]
        /// <summary>
        /// Creates a Pix charge for the cached net value. Unlike the other ObtemDw methods, it does
        /// not call Obtem_DataPrint.
        /// </summary>
        public object ObtemDwCobranca(string idterminal, ProxyTransacoes objcache)
        {
            using (var repo = new PixRepository())
            {
                var EmpresaId = Obtem_IdEmpresa(idterminal);
                var PDVId = Obtem_IdPdv(idterminal).GetValueOrDefault();
                var objTransacao = repo.Criar(PDVId, EmpresaId.ToString(), objcache.ContaId, objcache.ValorLiquido);
                objTransacao.TamanhoLinha = objcache.TamanhoLinha;

                return objTransacao;
            }
        }
        #endregion

        #region [ObtemDwStatus]
        /// <summary>
        /// Queries the status of a cached Pix transaction; isadm goes both to the status query and
        /// to the print step.
        /// </summary>
        public object ObtemDwStatus(string idterminal, ProxyTransacoes objcache, bool isadm)
        {
            using (var repo = new PixRepository())
            {
                var empresaid = Obtem_IdEmpresa(idterminal);
                var pdvid = Obtem_IdPdv(idterminal).GetValueOrDefault();
                var retemail = repo.GetStatus(pdvid, empresaid.ToString(), objcache.ContaId, (int)objcache.eStatus, objcache.IDTransacao, isadm);
                retemail.TamanhoLinha = objcache.TamanhoLinha;
                Obtem_DataPrint(idterminal, retemail, isadm);

                return retemail;
            }
        }
        #endregion

        #region [ObtemDwTransacao]
        /// <summary>
        /// Fetches one transaction by id and NSU and fills its print data, as the cancellation path
        /// does.
        /// </summary>
        public object ObtemDwTransacao(string idterminal, ProxyTransacoes objcache)
        {
            using (var repo = new PixRepository())
            {
                var EmpresaId = Obtem_IdEmpresa(idterminal);
                var PDVId = Obtem_IdPdv(idterminal).GetValueOrDefault();
                var objTransacao = repo.GetTransacao(PDVId, EmpresaId.ToString(), objcache.ContaId, (int)objcache.eStatus, objcache.IDTransacao, objcache.NSU);
                objTransacao.TamanhoLinha = objcache.TamanhoLinha;
                Obtem_DataPrint(idterminal, objTransacao);                                     //Imprime TEF cliente e estabelecimento

                return objTransacao;
            }
        }
        #endregion

        #region [ObtemIdNotaFiscalItem]
        /// <summary>
        /// The sale must belong to the terminal's company, so an id from another company is not
        /// found.
        /// </summary>
        public long ObtemIdNotaFiscalItem(string idterminal, long idvenda)
        {
            using (var repo = new DocumentosVendasRepository())
            {
                var it = Obtem_IdEmpresa(idterminal);
                var venda = repo.Get(a => (a.Id == idvenda && a.EmpresaId == it))?.FirstOrDefault();
                // Returns 0 both when no sale matches and when the sale has no fiscal document id.
                return venda?.DocumentoFiscalId ?? 0;
            }
        }
        #endregion

        #region [ObtemkmUltimoAbastecimento]
        /// <summary>
        /// Looks up the nominal client by plate with diacritics and symbols stripped. The ORDER BY
        /// on km descending puts the highest mileage first.
        /// </summary>
        public long ObtemkmUltimoAbastecimento(string idterminal, string placa)
        {
            var result = Obtem_ClienteNominal("ent10_placa", placa?.RemoveDiacritics()?.RemoveSymbolsDiacritics(), "ORDER BY en.ent10_km DESC");
            var ret = result?.KM;
            // No match or no km gives 0.
            return ret ?? 0;
        }
        #endregion

        #region [ObtemNomeCartao]
        /// <summary>
        /// A card name set on the payment is used as is, apart from the whitespace cleanup at the
        /// end. Otherwise the name is derived from NomeCartaoCompleto.
        /// </summary>
        public string ObtemNomeCartao(ProxyPagamento pagamento)
        {
            var nomeCartao = pagamento.NomeCartao;
            if (string.IsNullOrEmpty(nomeCartao))
            {
                nomeCartao = pagamento.NomeCartaoCompleto;

                ////Tira tudo que for acentuação
                var escapeAccents = new Regex(@"\p{Mn}",
                                              RegexOptions.Compiled);

                // FormD splits accented letters into base letter and combining mark; the \p{Mn}
                // regex removes the marks and FormC recombines what is left.
                var nomeCartaoD = nomeCartao.Normalize(NormalizationForm.FormD);
                nomeCartao = escapeAccents.Replace(nomeCartaoD, "");
                nomeCartao = nomeCartao.Normalize(NormalizationForm.FormC);

                // Only text between the first "[" and the next "]" after it is kept. Example:
                // "Cartão [Crédito Visa]" becomes "Cartao [Credito Visa]", then "Credito Visa",
                // then "Visa".
                if (nomeCartao.Contains("[") && nomeCartao.Contains("]"))
                {
                    int index = nomeCartao.IndexOf("[") + 1;
                    var length = nomeCartao.IndexOf("]", index);
                    // An empty "[]" or a "]" found only before the "[" fails this test, so the
                    // whole accent-free name is kept.
                    if (length > index)
                    {
                        var cartaoConvertido = nomeCartao.Substring(index, length - index).Trim();

                        string[] palavrasRemovidas = new string[] { "DEBITO", "CREDITO" };
                        foreach (var palavra in palavrasRemovidas)
                        {
                            // The \b anchors remove only whole words, so a word that merely
                            // contains DEBITO or CREDITO inside it is left alone.
                            cartaoConvertido = Regex.Replace(cartaoConvertido, @"\b" + palavra + @"\b", "", RegexOptions.IgnoreCase);
                        }

                        nomeCartao = cartaoConvertido;
                    }
                }
            }

            // Trims the name and collapses runs of whitespace, such as the gap left by a removed
            // word, into one space.
            return Regex.Replace(nomeCartao.Trim(), @"\s+", " ");
        }
        #endregion

        #region [ObtemParcelas]
        /// <summary>
        /// Splits Valor into equal rounded installments and moves any rounding difference onto one
        /// of them, so the parts always add up to Valor.
        /// </summary>
        public List<decimal> ObtemParcelas(decimal Valor, int iQtdeParcelas, out bool IsParcelado, int QtdeCasasDecimais = 2, bool IsFixUltimaParcela = true)
        {
            decimal newValor = 0;
            var parcelas = new List<decimal>();

            //fixa valor
            iQtdeParcelas = iQtdeParcelas <= 0 ? 1 : iQtdeParcelas;
            IsParcelado = iQtdeParcelas > 1;
            for (int i = 0; i < iQtdeParcelas; i++)
            {
                // Math.Round uses banker's rounding by default. Every pass rounds the same
                // quotient, so all parts start equal.
                var valorCalculado = Math.Round(Valor / iQtdeParcelas, QtdeCasasDecimais);
                parcelas.Add(valorCalculado);
                newValor += valorCalculado;
            }

            if (newValor != Valor)
            {
                if (IsFixUltimaParcela)
                {
                    // Example: 100 in 3 parts at 2 decimals gives 33.33 three times, a sum of
                    // 99.99, and the last part becomes 33.34.
                    parcelas[parcelas.Count - 1] += (Valor - newValor);
                }
                else
                {
                    // With IsFixUltimaParcela false, the same 0.01 goes to the first part instead,
                    // giving 33.34, 33.33 and 33.33.
                    parcelas[0] += (Valor - newValor);
                }
            }

            return parcelas;
        }
        #endregion

        #region [ObtemPdv]
        /// <summary>
        /// Returns the PDV id resolved from the terminal, with EmpresaId always an empty string.
        /// </summary>
        public object ObtemPdv(string idterminal) => new { 
            IdPdv = Obtem_IdPdv(idterminal),
            EmpresaId = string.Empty
        };
        #endregion

        #region [ObtemProduto]
        /// <summary>
        /// Looks up a product by code for the terminal's company and returns a flat anonymous
        /// object, or null when nothing matches.
        /// </summary>
        public object ObtemProduto(string idterminal, string idproduto)
        {
            using (var repo = new ProdutosRepository())
            {
                var EmpresaId = Obtem_IdEmpresa(idterminal);
                // If the terminal has no company, any company's product matches. Otherwise the
                // product needs a row for the company, which gives its price, discount permission
                // and status. The inner join drops products that have no matching group, and such
                // products yield null.
                var query = (from a in repo.Get(a => a.Codigo == idproduto && (EmpresaId == null || a.Empresas.Any(e => e.EmpresaId == EmpresaId))) join b in ModelContext.ProdutosGrupos on a.GrupoId equals b.Id select new { a, b, e = a.Empresas.FirstOrDefault(e => EmpresaId == null || e.EmpresaId == EmpresaId) }).Select(a => new
                {
                    Id = a.a.Id,
                    Nome = a.a.Descricao,
                    Controle = a.a.Controle,
                    AceitaNegociacao = a.e?.PermiteDesconto ?? false,
                    BaseCalculo = a.a.BaseCalculo.HasValue ? a.a.BaseCalculo.Value : 0,
                    CustoMedio = a.a.CustoMedio.HasValue ? a.a.CustoMedio.Value : decimal.Zero,
                    ValorVenda = a.e?.PrecoVenda ?? decimal.Zero,
                    PosCard_IdListaPreco = a.a.PosCard_IdListaPreco,
                    NCMCodigo = a.a.CodigoNCM,
                    NCMReduzido = a.a.NCMReduzido,
                    ProdutoTipo = a.b.TipoProdutoId,
                    Ativo = !(a.e?.Desativado ?? false),
                    GrupoId = a.b.Id
                });
                // When there is no company row, the product gets no negotiation, a sale price of
                // zero and Ativo true.
                return query.FirstOrDefault();
            }
        }
        #endregion

        #region [ObtemProgramasFidelidade]
        /// <summary>
        /// Always returns null.
        /// </summary>
        public object ObtemProgramasFidelidade()
        {
            return null;
        }
        #endregion

        #region [ValidaSystemInfo]
        /// <summary>
        /// Validação de versão
        /// </summary>
        /// <returns>Se pode continuar</returns>
        /// <param name="idTerminal">SystemID</param>
        /// <param name="idVersao">ID da Versão</param>
        /// <param name="Equipamento">Equipamento</param>
        /// <param name="Adquirinte">Adquirente (0 - N/A, 1 - Cielo, 2-Rede, 3-GetNet, 4-Stone)</param>
        /// <param name="fileJsonSettingApi">Setting Api (json - base64)</param>
        public bool ValidaSystemInfo(string idTerminal, string idVersao, string Equipamento, string Adquirinte, string fileJsonSettingApi)
        {
            // Any failure inside, such as an unknown company or a CRT that is not numeric, is
            // written to the console and swallowed.
            try
            {
                using (var repo = new EmpresaRepository())
                {
                    var idEmpresa = Obtem_IdEmpresa(idTerminal);

                    // Numeric codes are cast to the enum and replaced by its description; any
                    // other text is used as given.
                    var desc_adquirente = Adquirinte.IsNumeric() ? ((enum_Pos_Adquirentes)int.Parse(Adquirinte)).GetEnumDescription() : Adquirinte;
                    var desc_equipamento = Equipamento.IsNumeric() ? ((enum_Pos_Equipamento)int.Parse(Equipamento)).GetEnumDescription() : Equipamento;

                    var _cadastro = repo.Get(a => a.Id == idEmpresa)?.FirstOrDefault();
                    // Builds one SystemInfo for the company holding a single module for this
                    // terminal, with the acquirer and device shown as "acquirer [device]".
                    var MQSystemInfo = new SystemInfo()
                    {
                        Clientid = _cadastro.Codigo.ToCNPJorCPF(),
                        Build = 0,
                        IsConveniencia = _cadastro.RamoAtividade.Id == 7,
                        ProductId = Const_GuidNameApp.ToString(),
                        ClientCrt = int.Parse(_cadastro.ParametroFiscal.CRT),
                        Modules = new List<ModuleInfo>() {
                                    new ModuleInfo() {
                                            Name = CONST_NamePosInfo,
                                            MachineName = idTerminal,
                                            Products = $"{desc_adquirente} [{desc_equipamento}]",
                                            GuidProduct = Const_GuidNamePosInfo.ToString(),
                                            Version = idVersao,
                                            IsDisabled = false,
                                            FileSettingBase64 = fileJsonSettingApi
                                          }
                                    }
                    };

                    // Hands the built info to the shared update helper; its result is not checked.
                    UpdateCommonsHelper.InfoTs_Modulos(MQSystemInfo, _logger);
                }
            }
            catch (Exception er)
            {
                Console.Write(er);
            }
            // Returns true whether or not the report succeeded, so callers are never blocked.
            return true;
        }
        #endregion

        #region [GetTerminalInfo]
        /// <summary>
        /// Maps a system id to its PDV row; returns the first match, or the default when none
        /// exists.
        /// </summary>
        public PDV GetTerminalInfo(string id)
        {
            string sql = $@"SELECT cp.cad05_id Id, cp.ent01_empresaid EmpresaId , cp.cad05_buildpos BuildPos FROM dbo.cad05_pdvs cp WHERE cp.sis03_id = @id";
            return base.QueryFirstOrDefault<PDV>(sql, new { id });
        }
        #endregion

        #region [GetTipoCartao]
        public TPCartao GetTipoCartao(string tipo)
        {
            // The value is matched against either the card id or its name, so one parameter serves
            // both kinds of lookup.
            string sql = $@"SELECT tc.tip16_permiteparcelamento PermiteParcelamento, tc.tip16_tipopagamentodfe TipoPagamentoDFe FROM dbo.tip16_cartoes tc WHERE tc.tip16_id = @tipo OR tc.tip16_nome = @tipo";
            return base.QueryFirstOrDefault<TPCartao>(sql, new { tipo });
        }
        #endregion

        #region [GetMonitorId]
        /// <summary>
        /// Busca id do servidor Servico Geral de serviços (monitor.exe). Id do monitor para fazer requisições via signalR
        /// </summary>
        /// <param name="terminalid">id do terminal</param>
        /// <returns>id do servidor</returns>
        public string GetMonitorId(string terminalid)
        {
            // obtem info do terminal
            var terminal = GetTerminalInfo(terminalid);
            // Unlike GetTerminalInfo, an unknown terminal is an error here, because the query
            // below needs its company.
            if (terminal == null) throw new System.IO.InvalidDataException($"Terminal não encontrado! Id:{terminalid}");

            string sql = $@"SELECT CAST(cm.cmb09_id AS VARCHAR(40)) FROM dbo.cmb09_monitores cm WHERE " +
                                    $@"cm.ent01_empresaid = '{terminal.EmpresaId}' " +
                                    $@"AND cm.cmb09_desativado = 0 AND cm.cmb09_tipo = 'ABS'";
            // Returns the id, cast to text, of the first active monitor of type ABS for the
            // company, or null when there is none.
            return base.QueryFirstOrDefault<string>(sql, null);
        }
        #endregion

        #region [GetMonitorUrl]
        /// <summary>
        /// Busca URl do servidor Servico Geral de serviços (monitor.exe). Id do monitor para fazer requisições via signalR
        /// </summary>
        /// <param name="monitorid">id do servidor Geral de serviços (monitor.exe)</param>
        /// <returns>url do servidor</returns>
        public string GetMonitorUrl(string monitorid)
        {
            string sql = $@"SELECT cm.cmb09_enderecoservico FROM dbo.cmb09_monitores cm WHERE cm.cmb09_id = @monitorid AND cm.cmb09_desativado = 0 AND cm.cmb09_tipo = 'ABS'";
            // Only an active ABS monitor yields a URL; a disabled or unknown id gives null.
            return base.QueryFirstOrDefault<string>(sql, new { monitorid });
        }
        #endregion

        #region [Relatorio_Pos_Cabecalho]
        /// <summary>
        /// Builds the receipt header from the company's record, fitting each line to tamanholinha
        /// with FormatFix.
        /// </summary>
        public string Relatorio_Pos_Cabecalho(string idterminal, int tamanholinha)
        {
            using (var repoEmpresa = new EmpresaRepository())
            {
                StringBuilder copyText = new StringBuilder();
                var idEmpresa = Obtem_IdEmpresa(idterminal);

                // Guid.Empty is passed together with the company id resolved from the terminal.
                Entidade emp = repoEmpresa.SearchTyped(Guid.Empty, idEmpresa);
                copyText.AppendLine(emp.Nome.FormatFix(tamanholinha, true));
                copyText.AppendLine(string.Format("CNPJ: {0}", emp.Codigo.ToCNPJorCPF()).FormatFix(tamanholinha, true));
                copyText.AppendLine(string.Format("IE: {0}", emp.Endereco.InscricaoEstadual).FormatFix(tamanholinha, true));
                copyText.AppendLine(string.Format("{0},{1}", emp.Endereco.Logradouro, emp.Endereco.Numero).FormatFix(tamanholinha, true));
                copyText.AppendLine(string.Format("{0},{1}", emp.Endereco.Complemento, emp.Endereco.Bairro).FormatFix(tamanholinha, true));
                copyText.AppendLine(string.Format("{0} - {1}", emp.Endereco.CidadeNome, emp.Endereco.EstadoSigla).FormatFix(tamanholinha, true));
                // Telefones and the chained members are null-guarded, so a company with no phone
                // prints "Fone: " with nothing after it.
                copyText.AppendLine(string.Format("Fone: {0}", emp.Telefones?.OrderBy(b => b.Principal)?.FirstOrDefault()?.Numero?.ToPhoneFormat()).FormatFix(tamanholinha, true));
                copyText.AppendLine(string.Format("CEP: {0}", emp.Endereco.Cep).FormatFix(tamanholinha, true));
                if (emp.Emails != null)
                {
                    // Every e-mail is printed on its own line, ordered by Principal.
                    foreach (var email in emp.Emails.OrderBy(b => b.Principal))
                    {
                        copyText.AppendLine(string.Format("{0}", email.Endereco).FormatFix(tamanholinha, true));
                    }
                }
                // A dashed rule exactly one line wide closes the header.
                copyText.AppendLine(new string('-', tamanholinha));

                return copyText.ToString();
            }
        }
        #endregion
    }
}
