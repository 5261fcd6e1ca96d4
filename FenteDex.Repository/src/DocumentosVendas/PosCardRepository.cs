/*
 * Serves a POS card terminal. Each terminal's device id is resolved to an active PDV record, and
 * the company, PDV id and POS build are read from that record. Client price rules and
 * loyalty-program rules are turned into per-item discounts or surcharges by
 * SetDiscountOrAddition_Cliente_TP, which also adjusts the payment's Valor_AD. Payment-form codes
 * from terminals below a minimum build are remapped before any matching or reporting. The rest of
 * the file covers fiscal document generation, receipt text, a warning log for cancelled sales, and
 * configuration checks that also store the terminal's reported build.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.DocumentosVendas.PosCard;
using FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy;
using PosCardData = FenteDex.BaseModels.DocumentosVendas.PosCardData;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Produtos;
using FenteDex.Library;
using FenteDex.Library.Extensions;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Pay;
using FenteDex.Library.Pay.Enumerators;
using FenteDex.Library.Pay.Proxies;
using FenteDex.ProgramaFidelidade;
using FenteDex.Repository.Cadastros;
using FenteDex.Repository.Combustiveis;
using FenteDex.Repository.DocumentosFiscais;
using FenteDex.Repository.Entidades;
using FenteDex.Repository.Financeiro;
using FenteDex.Repository.Produtos;
using FenteDex.Repository.Sistema;

namespace FenteDex.Repository.DocumentosVendas
{
	public partial class PosCardRepository : RepositoryCommom
	{
		private const string CONST_MesangemBarcode = "{STEP BARCODE IMPRESS}";

		private const string CONST_MesangemBarcode128Alias = "BARCODE128";

		private const string CONST_MesangemQrCodeAlias = "QRCODE";

		private const string CONST_MesangemImage = "{STEP IMAGE IMPRESS}";

		private const string CONST_MesangemImageAlias = "IMAGE";

		private const long Const_VersionApi = 1L;

		/// <summary>
		/// Terminals whose BuildPos converts to at least 534 already send current payment codes.
		/// For older builds, GetPgtoApply translates the code through _mapOldToNew.
		/// </summary>
		private const long Const_CurrentBuild_PosMin = 534L;

		private Guid Const_GuidNamePosInfo = Guid.Parse("32ce7a6c-71f5-426e-a5a6-9011452468d5");

		private Guid Const_GuidNameApp = Guid.Parse("b67c69bb-d589-4960-b511-9ab592102485");

		private const string CONST_NamePosInfo = "FenteDex.PosCardDroid";

        public string token;

        public string ipCliente;

		/// <summary>
		/// Maps an older numeric payment code to the current enum; both 10 and 11 become
		/// Cartao_Debito. For example, a build-500 terminal sending 3 is treated as Credito, and a
		/// code not listed here passes through unchanged.
		/// </summary>
		private readonly Dictionary<int, enum_BeltaDex_FormasPgto> _mapOldToNew = new Dictionary<int, enum_BeltaDex_FormasPgto>
		{
			{ 2, enum_BeltaDex_FormasPgto.Dinheiro },
			{ 1, enum_BeltaDex_FormasPgto.Cheque },
			{ 9, enum_BeltaDex_FormasPgto.BoletoBancario },
			{ 7, enum_BeltaDex_FormasPgto.Pix },
			{ 3, enum_BeltaDex_FormasPgto.Credito },
			{ 10, enum_BeltaDex_FormasPgto.Cartao_Debito },
			{ 4, enum_BeltaDex_FormasPgto.CredClube },
			{ 8, enum_BeltaDex_FormasPgto.ConvenioForeCard },
			{ 12, enum_BeltaDex_FormasPgto.Cartao_Credito },
			{ 11, enum_BeltaDex_FormasPgto.Cartao_Debito }
		};

		public PosCardRepository()
			: base(null)
		{
			// The logger is named after the runtime type, so a derived class logs under its own
			// name.
			_logger = NLog.LogManager.GetLogger(GetType().FullName);
		}

		/// <summary>
		/// Aplica descontos e acrescimos no cliente
		/// </summary>
		private void SetDiscountOrAddition_Cliente(PosCardData.PosCardData entradas, ProxyPagamento item, string idCliente)
		{
			using (ClientesRepository clientesRepository = new ClientesRepository())
			{
				// Value throws InvalidOperationException when the terminal has no active PDV,
				// which stops the client lookup before any search.
				Guid? idEmp = Obtem_IdEmpresa(entradas.IdTerminal);
				// The client is searched within the terminal's company, with special characters
				// stripped from the supplied id.
				Entidade cliente = clientesRepository.SearchTyped(idEmp.Value, idCliente.RemoveSpecialChars());
				if (cliente != null)
				{
					IEnumerable<ProdutoValorPersonalizado> valoresProduto = clientesRepository.GetValoresPersonalizados(cliente.Id.ToString(), idEmp.ToString());
					SetDiscountOrAddition_Cliente_TP(entradas, item, valoresProduto.ToList());
				}
			}
		}

		/// <summary>
		/// Aplica descontos e acrescimos do programa de fidelidade
		/// </summary>
		private void SetDiscountOrAddition_ProgramaFidelidade(Guid idEmpresa, PosCardData.PosCardData entradas, ProxyPagamento item)
		{
			// Any exception here is logged and swallowed, including the price-change-card
			// rejection below, so the sale continues without a loyalty discount.
			try
			{
				using (ProgramasFidelidadeRepository programas = new ProgramasFidelidadeRepository())
				{
					// A loyalty discount cannot be combined with an item carrying a pump
					// price-change card id (IDIdentFID_Cliente).
					if (entradas.Armaz_Vendas.Any((a) => !string.IsNullOrEmpty(a.IDIdentFID_Cliente)))
					{
						throw new InvalidOperationException("Existe abastecimento de CARTÃO DE MUDANÇA DE PREÇO NA BOMBA, que não é permitido, quando se atribui desconto, refaça a venda!");
					}
					// Both the program code and the customer's loyalty code are required;
					// otherwise no rule is applied.
					if (string.IsNullOrEmpty(entradas.Armaz_ProgramaFidelidade.Codigo) || string.IsNullOrEmpty(entradas.Armaz_ProgramaFidelidade.codigoFidelidade))
					{
						return;
					}
					List<ProdutosAD> produtos = entradas.Armaz_Vendas.Select((a) => new ProdutosAD
					{
						ProdutoCodigo = a.Codigo_Produto,
						Qtde = (float)a.Qtde,
						ValorUnitario = (float)((a.Valor_Unitario_Original <= 0m) ? a.Valor_Unitario : a.Valor_Unitario_Original),
						funcionarioId = entradas.Armaz_Funcionario.Codigo,
						funcionarioNome = entradas.Armaz_Funcionario.Nome
					}).ToList();
					// Math.Abs drops the sign returned by the program, so whether the result
					// becomes a discount or a surcharge depends only on TipoValor in
					// SetDiscountOrAddition_Cliente_TP.
					IEnumerable<ProdutoValorPersonalizado> valoresProduto = programas.GetValidacaoCodigo(idEmpresa, (int)entradas.Armaz_ProgramaFidelidade.eProgramaFidelidade, entradas.Armaz_ProgramaFidelidade.codigoFidelidade, produtos).Select((ProdutosAD a) => new ProdutoValorPersonalizado
					{
						TipoValor = 2,
						Tipo = a.DocumentoFinanceiroNome,
						Valor = Math.Abs((decimal)a.ValorAD),
						ProdutoCodigo = a.ProdutoCodigo
					});
					SetDiscountOrAddition_Cliente_TP(entradas, item, valoresProduto.ToList());
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
			}
		}

		/// <summary>
		/// Aplica descontos e acrescimos no cliente Virtual da mudança de preço
		/// </summary>
		private void SetDiscountOrAddition_Cliente_TP(PosCardData.PosCardData entradas, ProxyPagamento item, List<ProdutoValorPersonalizado> valoresPersonalizados)
		{
			using (ProdutosRepository produtosRepository = new ProdutosRepository())
			{
				// Items that already carry a value in Valor_AD_NoItem are skipped, as are
				// wildcard-card items.
				foreach (ProxyVendas venda in entradas.Armaz_Vendas.Where((a) => a.Valor_AD_NoItem == 0m && !a.IsCartaoCoringa))
				{
					decimal valorAD = 0m;
					Produto produto = produtosRepository.FirstOrDefault((Produto a) => a.Id == venda.Codigo);
					// The payment form is normalized for the terminal's build before it is
					// compared with DocumentoFinanceiroId by display name. A value of "%" matches
					// any form.
					enum_BeltaDex_FormasPgto eFormaPgtoApply = GetPgtoApply(entradas.IdTerminal, item.IdFormaPgto);
					ProdutoValorPersonalizado produtoPersonalizado = valoresPersonalizados.FirstOrDefault((ProdutoValorPersonalizado a) => a.ProdutoId == venda.Codigo && a.Tipo == "P" && (a.DocumentoFinanceiroId.Equals(eFormaPgtoApply.DisplayName()) || a.DocumentoFinanceiroId == "%"));
					// A product rule ("P") takes precedence; a group rule ("G") is tried only when
					// the product exists and no product rule matched.
					if (produtoPersonalizado == null && produto != null && valoresPersonalizados != null && valoresPersonalizados.Any((a) => a.Tipo == "G"))
					{
						produtoPersonalizado = valoresPersonalizados.FirstOrDefault((ProdutoValorPersonalizado a) => a.GrupoProdutoId == produto.GrupoId && a.Tipo == "G" && (a.DocumentoFinanceiroId.Equals(eFormaPgtoApply.DisplayName()) || a.DocumentoFinanceiroId == "%"));
					}
					if (produtoPersonalizado != null)
					{
						// With zero or negative quantity, valorAD stays 0 and the discount branch
						// below adds 0.
						if ((decimal)venda.Qtde > 0m)
						{
							decimal valorCalcular = venda.Valor_Unitario;
							// For a fuel dispensing item, the base price is the original unit
							// price when it is positive.
							if (venda.IdAbastecimento.GetValueOrDefault() > 0)
							{
								valorCalcular = ((venda.Valor_Unitario_Original <= 0m) ? valorCalcular : venda.Valor_Unitario_Original);
							}
							// The quantity is taken from this payment's share of the item. For
							// example, payment 100 with PercentualNoTotal 0.5 at base price 5
							// gives 10. A base price of zero raises DivideByZeroException.
							decimal quantidade = item.Valor_Pagar * venda.PercentualNoTotal / valorCalcular;
							decimal valorTotal = venda.Valor_Unitario;
							decimal valorTotalCalculo = quantidade * valorTotal;
							// The rule value is rounded to the product's unit-price scale, or to 2
							// places when the product is not found.
							int num = produto?.EscalaValorUnitario ?? 2;
							decimal valorAplica = Math.Round(produtoPersonalizado.Valor, num);
							if (produtoPersonalizado.TipoValor == (byte)TipoValorPersonalizado.APagar)
							{
								// APagar treats the rule as a percentage over the base price. With
								// base 5, rule 10, quantity 10 and Valor_Unitario 5, max is 55
								// against a total of 50, so valorAD is -5 (a surcharge of 5).
								decimal max = (valorCalcular + valorCalcular * (valorAplica / 100m)) * quantidade;
								valorAD = valorTotalCalculo - max;
							}
							else if (produtoPersonalizado.TipoValor == (byte)TipoValorPersonalizado.ValorColuna)
							{
								// ValorColuna treats the rule as the new unit price. With price 5,
								// rule 4.5 and quantity 10, valorAD is 5 (a discount).
								valorAD = quantidade * valorTotal - quantidade * valorAplica;
							}
							else if (produtoPersonalizado.TipoValor == (byte)TipoValorPersonalizado.ValorAPagar)
							{
								// ValorAPagar adds the rule amount per unit. For price-change-card
								// items it is added on top of Valor_Unitario; otherwise it is
								// added on top of the base price.
								if (!string.IsNullOrEmpty(venda.IDIdentFID_Cliente))
								{
									valorAD = quantidade * valorTotal - quantidade * (valorTotal + valorAplica);
								}
								else
								{
									decimal valorComAcrescimo = (valorCalcular + valorAplica) * quantidade;
									valorAD = valorTotalCalculo - valorComAcrescimo;
								}
							}
							else
							{
								// Any other TipoValor charges the difference between the current
								// price and the base price.
								valorAD = quantidade * valorTotal - quantidade * valorCalcular;
							}
						}
						// A negative valorAD raises the item's surcharge and the payment's
						// Valor_AD; otherwise it adds a discount and lowers Valor_AD. Both are
						// rounded to 2 places regardless of the product scale.
						if (valorAD < 0m)
						{
							venda.Valor_Acrescimo += (double)Math.Round(Math.Abs(valorAD), 2);
							item.Valor_AD += Math.Round(Math.Abs(valorAD), 2);
						}
						else
						{
							venda.Valor_Desconto += (double)Math.Round(valorAD, 2);
							item.Valor_AD -= Math.Round(valorAD, 2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns only the text to append, not the joined string. The delimiter is added when
		/// strstart is non-empty, and a newline is prefixed when the last line of strstart plus
		/// that text exceeds the width. For example, width 10, "ABCDEFGH" and "XY" give "\n-XY",
		/// because 8 + 3 = 11.
		/// </summary>
		private string ConcatenateTamMax(int tamanholinha, string strstart, string strend, string strdelimiter = "-")
		{
			string[] splinestart = strstart.Split(new char[1] { '\n' });
			string ssum = (string.IsNullOrEmpty(strstart) ? string.Empty : strdelimiter) + strend;
			return (((splinestart[splinestart.Count() - 1] + ssum).Length > tamanholinha) ? "\n" : string.Empty) + ssum;
		}

		/// <summary>
		/// Flattens the collections in order and skips null ones; null or empty input yields a new
		/// empty list.
		/// </summary>
		private List<TObj> GetObjectComplex<TObj>(IEnumerable<ICollection<TObj>> values)
		{
			if (values != null && values.Any())
			{
				List<TObj> Ids = new List<TObj>();
				values.Where((ICollection<TObj> a) => a != null).ForEach(delegate(ICollection<TObj> a)
				{
					a.ForEach(delegate(TObj b)
					{
						Ids.Add(b);
					});
				});
				return Ids;
			}
			return new List<TObj>();
		}

		/// <summary>
		/// Obtem informação da Empresa
		/// </summary>
		private Guid? Obtem_IdEmpresa(string idterminal)
		{
			// Returns null when no active PDV matches the terminal; each call runs its own PDV
			// query.
			return Obtem_PdvVenda(idterminal)?.EmpresaId;
		}

		/// <summary>
		/// Obtem informação da ID pdv
		/// </summary>
		private int? Obtem_IdPdv(string idterminal)
		{
			return Obtem_PdvVenda(idterminal)?.Id;
		}

		private void Obtem_DataPrint(string idterminal, ProxyTransacoes objtransacao, bool isadm = false)
		{
			// Only confirmed or finalized transactions get receipt text.
			if (objtransacao != null && new StatusEnum[2]
			{
				StatusEnum.Confirmado,
				StatusEnum.Finalizado
			}.Contains(objtransacao.eStatus))
			{
				int? idPdv = Obtem_IdPdv(idterminal);
				if (objtransacao.TamanhoLinha == 0)
				{
					// A line width of 0 is replaced with 38 before the receipts are built.
					objtransacao.TamanhoLinha = 38;
				}
				// Only empty copies are generated, so existing receipt text is kept. In admin mode
				// both copies are labelled "Reimpressao".
				if (string.IsNullOrEmpty(objtransacao.ViaCliente))
				{
					objtransacao.ViaCliente = Relatorio_Pos_CarteiraDigital(idterminal, objtransacao, isadm ? "Reimpressao" : "Via Cliente", idPdv);
				}
				if (string.IsNullOrEmpty(objtransacao.ViaEstabelecimento))
				{
					objtransacao.ViaEstabelecimento = Relatorio_Pos_CarteiraDigital(idterminal, objtransacao, isadm ? "Reimpressao" : "Via Estabelecimento", idPdv);
				}
			}
		}

		private string Obtem_Monitor(Guid idempresa)
		{
			// Takes the first active monitor of type "ABS" for the company and returns an empty
			// string when there is none.
			MonitorCombustivel mon = new MonitoresCombustivelRepository().FirstOrDefault((MonitorCombustivel a) => !a.Desativado && a.EmpresaId == idempresa && a.Tipo == "ABS");
			return mon?.Id.ToString() ?? string.Empty;
		}

		private PDV Obtem_PdvVenda(string idterminal)
		{
			// Matches an active PDV whose Client id equals the terminal id, using a new repository
			// on each call.
			return new PontosDeVendaRepository().FirstOrDefault((PDV a) => !a.Desativado && a.Client?.Id == idterminal);
		}

		public enum_BeltaDex_FormasPgto GetPgtoApply(string idTerminal, enum_BeltaDex_FormasPgto eCheck)
		{
			PDV info = GetTerminalInfo(idTerminal);
			if (StringExtensions.ToInt(info.BuildPos) >= Const_CurrentBuild_PosMin)
			{
				return eCheck;
			}
			if (_mapOldToNew.TryGetValue((int)eCheck, out var apply))
			{
				return apply;
			}
			return eCheck;
		}

		public List<ProxyVendasList> GetIdsVendas(DVInformacao entity)
		{
			// Gathers fueling records from every product, treating a null list as empty. The
			// method returns null, not an empty list, when nothing is found.
			IEnumerable<Abastecimento> AbsIds = entity.Produtos?.SelectMany((DVProduto x) => x.Abastecimentos ?? Enumerable.Empty<Abastecimento>());
			if (AbsIds == null || !AbsIds.Any())
			{
				return null;
			}
			IEnumerable<string> abastecimentosIds = AbsIds.Select((Abastecimento x) => x.StrFull);
			if (!abastecimentosIds.Any())
			{
				return null;
			}
			// Groups the fuelings matching the given StrFull values by sale and fiscal document,
			// and joins their ids with commas in IdAbs.
			string sql = "SELECT ca.dvs01_id AS IdVenda,dv.dfe01_id AS IdDocFiscal,STRING_AGG(CAST(ca.cmb06_abastecimentoid AS VARCHAR), ',') AS IdAbs FROM cmb06_abastecimentos ca INNER JOIN dvs01_informacoes dv ON ca.dvs01_id = dv.dvs01_id WHERE ca.cmb06_strfull IN @StrFulls GROUP BY ca.dvs01_id,dv.dfe01_id";
			IEnumerable<ProxyVendasList> entitiesReturn = Query<ProxyVendasList>(sql, new { StrFulls = abastecimentosIds.ToList() });
			return (entitiesReturn != null) ? entitiesReturn.ToList() : null;
		}

		public long ValidaGeracaoDocFiscal(long idVenda, string idTerminal, ref string ModeloDF)
		{
			try
			{
				PDV pdvinfo = GetTerminalInfo(idTerminal);
				using (DocumentosVendasRepository docs = new DocumentosVendasRepository())
				{
					DVInformacao doc = docs.SearchTyped(pdvinfo.EmpresaId, idVenda);
					// Chooses model 55 (NF-e) when the recipient has a state registration,
					// otherwise 65 (NFC-e). ModeloDF is set through ref before generation, so the
					// caller sees it even if GeraNF fails.
					ModeloDF = ((!string.IsNullOrEmpty(doc?.Destinatario?.Endereco?.InscricaoEstadual)) ? "55" : "65");
					DFVendaData dfinfo = new DFVendaData
					{
						Id = idVenda,
						Destinatario = doc?.Destinatario,
						ModeloDFe = ModeloDF
					};
					return docs.GeraNF(dfinfo);
				}
			}
			catch (Exception ex)
			{
				// Errors are only written to the console, and the method then returns 0.
				Console.Write(ex);
			}
			return 0L;
		}

		public bool IsAtualizaSolicitacao(string idterminal, long idnf)
		{
			return true;
		}

		public bool IsGeraAuditoriaVendaApagada(PosCardData.PosCardData entradas, string nometerminal, bool isautomatic, bool isvalidateuser)
		{
			// A warning is logged only when the sale has items; the method returns true either
			// way.
			if (entradas.Armaz_Vendas.Any())
			{
				StringBuilder sbcupomitens = new StringBuilder();
				StringBuilder sbidabsfiscal = new StringBuilder();
				foreach (ProxyVendas x in entradas.Armaz_Vendas)
				{
					sbcupomitens.AppendLine("  -> " + $"{x.Codigo_Item}) " + "[ " + x.Descricao + " ] " + ((decimal)x.Qtde).FormatValueAmount() + "x" + x.Valor_Unitario.FormatValueMoney() + "  (A/D " + x.Valor_AD_Total.FormatValueMoney() + ") = " + x.Valor_Liquido.FormatValueMoney());
					sbidabsfiscal.AppendLine($"  -> Id: {x.IdAbastecimento} Bico: {x.Codigo_Produto} Encerrante: {x.LeituraDoEncerrante}");
				}
				StringBuilder SbPagamento = new StringBuilder();
				foreach (ProxyPagamento item in entradas.Armaz_Pagamentos)
				{
					enum_BeltaDex_FormasPgto eFormaPgtoApply = GetPgtoApply(entradas.IdTerminal, item.IdFormaPgto);
					// Authorization, NSU and installment details are printed only for authorized
					// card payments, checked against the normalized payment form.
					if (PosCardData.PosCardData.PagtoCard.Contains(eFormaPgtoApply) && item.IsAutorizado)
					{
						SbPagamento.AppendLine("  -> [ " + eFormaPgtoApply.GetEnumDescription() + " - ( " + item.NomeCartaoCompleto + " ) AUT: " + item.CodigoAutorizacao + " NSU: " + item.NSU + " Parc.: " + item.NumeroParcelas + " ]");
						SbPagamento.AppendLine("     -> Valor [ " + item.Valor_Pagar.FormatValueMoney() + " ]");
					}
					else
					{
						SbPagamento.AppendLine("  -> [ " + eFormaPgtoApply.GetEnumDescription() + " ]");
						SbPagamento.AppendLine("     -> Valor [ " + item.Valor_Pagar.FormatValueMoney() + " ]");
					}
				}
				Logger.Warn("Cancelamento de item no POSCARD [PDV]\nOrigem: " + (isautomatic ? "AUTOMATICO PELO APP" : "MANUAL PELO USUARIO") + "\nFuncionário da Venda: " + entradas.Armaz_Funcionario.Codigo + " - " + entradas.Armaz_Funcionario.Nome + "\n" + $"Itens Cupom: \n{sbcupomitens}\n" + $"Abastecimentos: \n{sbidabsfiscal}\n" + $"Formas Pgto: \n{SbPagamento}\n");
			}
			return true;
		}

		public bool IsGeraUltimaComunicacaoPdv(string idterminal)
		{
			return true;
		}

		public bool IsGeraEnvioDeEmail(string idterminal, string idnf, string email)
		{
			return true;
		}

		public bool IsGeraSolicitacaoImpressao(string idterminal, string espelho, int tipo, string escpostipo, string ids)
		{
			return false;
		}

		public bool IsGeraSolicitacaoOpcao1(string idterminal, long idnf, long idtipo)
		{
			return true;
		}

		public bool IsGeraSolicitacaoOpcao2(string idterminal, long idnf)
		{
			return true;
		}

		public bool IsGeraTurnoMultiCaixa(List<ProxyTurnos> turno, string idterminal)
		{
			return true;
		}

		public bool IsLimpaBufferDeVenda(string idterminal)
		{
			return true;
		}

		public bool IsLimpaBufferDeVendaAtual(string idterminal, ProxyVendas mov)
		{
			return true;
		}

		public bool IsValidaConfiguracoesNecessarias(string idterminal, bool isgetcaixa, int VersionIdApp)
		{
			try
			{
				using (CaixasVendasRepository caixasRepository = new CaixasVendasRepository())
				{
					using (EmpresaRepository empRepository = new EmpresaRepository())
					{
						try
						{
							StringBuilder msgErroConfiguracao = new StringBuilder();
							// A missing device id or an unassociated terminal throws at once.
							// Later problems are collected in msgErroConfiguracao and thrown
							// together.
							if (string.IsNullOrEmpty(idterminal))
							{
								throw new Exception("POS nao retorno Device ID!");
							}
							Guid? idEmpresa = Obtem_IdEmpresa(idterminal);
							if (!idEmpresa.HasValue)
							{
								throw new Exception("Terminal [" + idterminal + "] nao associado!");
							}
							Entidade retorno = empRepository.FirstOrDefault((Entidade a) => a.Id == idEmpresa);
							if (retorno == null)
							{
								msgErroConfiguracao.AppendLine("Não foi possivel encontrar a empresa!");
							}
							else if (retorno.ParametroFiscal == null)
							{
								msgErroConfiguracao.AppendLine("PARAMETROS FISCAIS da EMPRESA nao cadastrada!");
							}
							PDV pdvinfo = Obtem_PdvVenda(idterminal);
							if (pdvinfo == null)
							{
								msgErroConfiguracao.AppendLine("Terminal [" + idterminal + "] nao cadastrado!");
							}
							else if (pdvinfo.BuildPos != VersionIdApp.ToString())
							{
								// The PDV is fetched again through this repository's own
								// ModelContext, so that SaveChanges on that context writes the new
								// build.
								PDV empupdt = base.ModelContext.PontosDeVenda.FirstOrDefault((PDV a) => a.Id == pdvinfo.Id);
								if (empupdt != null)
								{
									empupdt.BuildPos = VersionIdApp.ToString();
									base.ModelContext.SaveChanges();
								}
							}
							// The open cash register is required only when isgetcaixa is set and
							// the PDV exists.
							if (pdvinfo != null && isgetcaixa && caixasRepository.GetCaixaAbertoInfoPOS(idterminal) == null)
							{
								msgErroConfiguracao.AppendLine("Não existe caixa aberto!");
							}
							if (!string.IsNullOrEmpty(msgErroConfiguracao.ToString()))
							{
								throw new Exception(msgErroConfiguracao.ToString());
							}
						}
						catch (Exception ex)
						{
							// A SqlException is replaced with a generic database message; other
							// errors are rewrapped with their full message, and the outer catch
							// wraps them again.
							if (ex is System.Data.SqlClient.SqlException)
							{
								throw new Exception("Não foi possivel conectar ao banco de dados!");
							}
							throw new Exception(ex.FullMessageException());
						}
					}
					// Reached only when every check passed.
					return true;
				}
			}
			catch (Exception ex2)
			{
				throw new Exception(ex2.FullMessageException());
			}
		}
	}
}
