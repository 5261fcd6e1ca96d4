/*
 * Posto AKI client for the loyalty-program contract, posting every call to a path under
 * "/api/v1/integracao" with the integration token in each body. ValidaCodigo is the core flow: it
 * first cancels earlier PostoAki authorizations found in the lines' AuthId, then asks the service
 * to validate a code for the lines and expands each returned validation into one discount line per
 * payment form, tagged with an AuthId a later call can cancel. Venda and Cancela confirm or undo a
 * sale by its authorization key. OcultaToken masks the token in each logged request and response.
 */
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.BaseModels.DocumentosVendas.PosCard;
using FenteDex.Library.Enumerations;
using FenteDex.Library.Extensions;
using FenteDex.Library.Helpers;
using FenteDex.ProgramaFidelidade;
using FenteDex.ProgramaFidelidade.PostoAki.Proxy;

namespace FenteDex.ProgramaFidelidadeHelpers.PostoAki.Consultas
{
	public class FidelidadePostoAki : IProgramaFidelidade
	{
		private readonly Logger Logger;

		private string Token
		{
			get;
			set;
		}

		private string Url
		{
			get;
			set;
		}

		private string IdEmpresa
		{
			get;
			set;
		}

		public enum_ProgramaFidelidade Id => enum_ProgramaFidelidade.PostoAki;

		public bool IsValidado
		{
			get
			{
				if (string.IsNullOrEmpty(Token) || string.IsNullOrEmpty(Url))
				{
					return false;
				}
				return true;
			}
		}

		public string Nome => "Posto AKI";

		public FidelidadePostoAki(string token, string url, string idEmpresa)
		{
			Token = token;
			Url = url;
			IdEmpresa = idEmpresa.RemoveSpecialChars();
			Logger = LogManager.GetLogger(GetType().FullName);
		}

		public bool Cancela(string idAuth, string documento)
		{
			try
			{
				// Without an authorization key nothing is sent and false is returned.
				if (string.IsNullOrEmpty(idAuth))
				{
					return false;
				}
				CancelarVenda cancelarVenda = new CancelarVenda
				{
					tokenIntegracao = Token,
					chaveAutenticacao = idAuth
				};
				List<Validacao> retorno = SendIntegration<List<Validacao>>("/api/v1/integracao/cancelarvenda", cancelarVenda);
				if (retorno != null)
				{
					Logger.Info("*** Cancelamento ***\n\nREQ :" + OcultaToken(JsonConvert.SerializeObject(cancelarVenda, Formatting.Indented)) + "\nRESP:" + OcultaToken(JsonConvert.SerializeObject(retorno, Formatting.Indented)));
				}
				// True only when the service returned a list; an unconfigured client skips the
				// call and gets null.
				return retorno != null;
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				throw new Exception("Ocorreu um erro ao setar o cancelamento.\n" + ex.FullMessageException());
			}
		}

		public bool CheckCnn()
		{
			return true;
		}

		public bool Sincroniza(List<ProdutosAD> produtos)
		{
			try
			{
				// Each line becomes one product record; a ProdutoNome containing ARLA or GNV
				// overrides the ANP code when choosing the modality, and inactive lines are still
				// sent with status INATIVO.
				IEnumerable<Sincronizar> values = from a in produtos
				select new Sincronizar
				{
					identificadorExternoProduto = a.ProdutoCodigo,
					descricaoProduto = a.ProdutoNome,
					modalidadeProduto = IdentificaModalidade(a.ProdutoANP, a.ProdutoNome),
					codigoEmpresa = IdEmpresa,
					tokenIntegracao = Token,
					valor = new decimal(a.ValorUnitario),
					status = ((!a.IsAtivo) ? "INATIVO" : "ATIVO"),
					anp = a.ProdutoANP
				};
				List<Validacao> retorno = SendIntegration<List<Validacao>>("/api/v1/integracao/produto/lista", values);
				if (retorno != null)
				{
					Logger.Info("*** Sincronização Preços ***\n\nREQ :" + OcultaToken(JsonConvert.SerializeObject(values, Formatting.Indented)) + "\nRESP:" + OcultaToken(JsonConvert.SerializeObject(retorno, Formatting.Indented)));
				}
				return retorno != null;
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				throw new Exception("Ocorreu um erro ao setar o sincronizamento dos produtos.\n" + ex.FullMessageException());
			}
		}

		public List<ProdutosAD> ValidaCodigo(string codigoValidacao, List<ProdutosAD> produtos)
		{
			try
			{
				// Lines from an earlier validation carry an AuthId; grouping by it cancels each
				// distinct authorization once, however many lines share it.
				IEnumerable<IGrouping<string, ProdutosAD>> grupos = (from a in produtos.Where((ProdutosAD a) => !string.IsNullOrEmpty(a.AuthId))
				group a by a.AuthId);
				if (grupos.Any())
				{
					foreach (IGrouping<string, ProdutosAD> grupo in grupos)
					{
						string[] partes = grupo.Key.Split(";");
						// Only keys made by this client, such as "PostoAki;K1", are cancelled,
						// with K1 as the key; keys without a ";" or from another program are
						// ignored.
						if (partes.Length > 1 && partes[0] == Id.ToString())
						{
							// The cancel outcome is written to the console, not checked; a cancel
							// that throws aborts the whole validation.
							Console.Write(Cancela(partes[1], string.Empty));
						}
					}
				}
				// The query is deferred, so DateTime.Now and ToUpper run on each enumeration,
				// including the one for the log; a null codigoValidacao throws at that point and
				// surfaces as the generic validation error.
				IEnumerable<Validacao> validacoes = produtos.Select((ProdutosAD a) => new Validacao
				{
					codigoColaborador = a.funcionarioId,
					nomeColaborador = a.funcionarioNome,
					tokenIntegracao = Token,
					codigoValidacao = codigoValidacao.ToUpper(),
					codigoEmpresa = IdEmpresa,
					valorVenda = new decimal(a.ValorTotal),
					quantidade = new decimal(a.Qtde),
					identificadorExternoProduto = a.ProdutoCodigo,
					dataVenda = DateTime.Now.ToString("dd/MM/yyyy"),
					horaVenda = DateTime.Now.ToString("HH:mm:ss"),
					contigencia = false
				});
				// Unconfigured clients return null; the cancellations above sent nothing either,
				// since SendIntegration needs both Token and Url.
				if (!IsValidado)
				{
					return null;
				}
				List<Validacao> retorno = SendIntegration<List<Validacao>>("/api/v1/integracao/validarcodigo/lista", validacoes);
				if (retorno != null)
				{
					Logger.Info("*** Valida Codigo ***\n\nREQ :" + OcultaToken(JsonConvert.SerializeObject(validacoes, Formatting.Indented)) + "\nRESP:" + OcultaToken(JsonConvert.SerializeObject(retorno, Formatting.Indented)));
				}
				List<ProdutosAD> resultado = new List<ProdutosAD>();
				// A null response makes this loop throw, which the catch below turns into the
				// generic validation error.
				foreach (Validacao validacao in retorno)
				{
					// formaPagamento is a ";"-separated list: "CREDITO_VISTA;DEBITO" yields two
					// lines for the same product, and a null or empty value yields one line with
					// the catch-all payment form.
					string[] formasPagamento = (validacao.formaPagamento ?? string.Empty).Split(";".ToCharArray());
					foreach (string itemFp in formasPagamento)
					{
						// The AuthId written here is what the grouping at the top of this method
						// parses on a later call; the name comes from the first input line with
						// the same code, or is left empty.
						ProdutosAD produto = new ProdutosAD
						{
							AuthId = $"{Id};{validacao.chaveAutenticacao}",
							ProdutoCodigo = validacao.identificadorExternoProduto,
							ProdutoNome = ((produtos?.FirstOrDefault((ProdutosAD b) => b.ProdutoCodigo == validacao.identificadorExternoProduto))?.ProdutoNome ?? string.Empty)
						};
						// Stored negative so it reads as a discount: valorPorUnidadeDesconto 0.15
						// gives ValorAD -0.15; a null value throws here.
						produto.ValorAD = (float)validacao.valorPorUnidadeDesconto.Value * -1f;
						produto.DocumentoFinanceiroNome = FormaPgtoApi(itemFp);
						produto.DocumentoFinanceiroId = FormaPgto(itemFp);
						resultado.Add(produto);
					}
				}
				return resultado;
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				throw new Exception("Ocorreu um erro ao validar codigo.\n" + ex.FullMessageException());
			}
		}

		public bool Venda(string idAuth, bool isOffline, string documento, List<Pagamentos> payments)
		{
			try
			{
				// When offline the fiscal link stays null and, through NullValueHandling.Ignore,
				// is left out of the request.
				PosVenda posVenda = new PosVenda
				{
					tokenIntegracao = Token,
					linkDocumentoFiscal = ((!isOffline) ? documento : null),
					chaveAutenticacao = idAuth
				};
				PosVenda retorno = SendIntegration<PosVenda>("/api/v1/integracao/posvenda", posVenda);
				if (retorno != null)
				{
					Logger.Info("*** Vendas (" + ((!isOffline) ? "AUTORIZAÇÃO" : "CONTINGENCIA") + ") ***\n\nREQ :" + OcultaToken(JsonConvert.SerializeObject(posVenda, Formatting.Indented)) + "\nRESP:" + OcultaToken(JsonConvert.SerializeObject(retorno, Formatting.Indented)));
				}
				return retorno != null;
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				throw new Exception("Ocorreu um erro ao setar a venda.\n" + ex.FullMessageException());
			}
		}

		private string OcultaToken(string json)
		{
			// An empty Token is skipped because string.Replace rejects an empty search value; a
			// null json passes through unchanged.
			if (string.IsNullOrEmpty(Token) || string.IsNullOrEmpty(json))
			{
				return json;
			}
			return json.Replace(Token, "***");
		}

		private string FormaPgtoApi(string itemFp)
		{
			string[] partes = itemFp.Split(";".ToCharArray());
			if (partes[0] == "CREDITO_VISTA")
			{
				return "Cartão de crédito";
			}
			if (partes[0] == "CREDITO_PARCELADO")
			{
				return "Cartão de crédito";
			}
			if (partes[0] == "DEBITO")
			{
				return "Cartão de débito";
			}
			if (partes[0] == "DINHEIRO")
			{
				return "Dinheiro";
			}
			return "Todos";
		}

		private string FormaPgto(string itemFp)
		{
			switch (itemFp)
			{
			case "CREDITO_VISTA":
				return "PRE";
			case "CREDITO_PARCELADO":
				return "PRE";
			case "DEBITO":
				return "TEF";
			case "DINHEIRO":
				return "DH";
			default:
				return "%";
			}
		}

		private string IdentificaModalidade(string idAnp, string produtoNome)
		{
			// Each key is a comma-joined list of ANP codes matched by substring; a code present in
			// two entries resolves to the earlier one, so 320102003 gives GASOLINA.
			List<KeyValuePair<string, string>> modalidades = new List<KeyValuePair<string, string>>
			{
				new KeyValuePair<string, string>("810101001,420301003,420301005", "ETANOL"),
				new KeyValuePair<string, string>("810101002,810101005", "ETANOL_ADITIVADO"),
				new KeyValuePair<string, string>("320102001,320102003", "GASOLINA"),
				new KeyValuePair<string, string>("320102002,320102005", "GASOLINA_ADITIVADA"),
				new KeyValuePair<string, string>("420101001", "DIESEL"),
				new KeyValuePair<string, string>("420101002", "DIESEL_ADITIVADO"),
				new KeyValuePair<string, string>("420102003,420102004,420102005,420103001,420103002,420103003,420106002,820101012,820101013,820101015,820101035,820101003", "DIESEL_S500_ADITIVADO"),
				new KeyValuePair<string, string>("420105001,420106001,820101025,820101030,820101033,820101034", "DIESEL_S10_ADITIVADO"),
				new KeyValuePair<string, string>("320301001", "GASOLINA_PODIUM"),
				new KeyValuePair<string, string>("320102003,320102005", "GASOLINA_PREMIUM"),
				new KeyValuePair<string, string>("410101001,410101002,410102001,410102002,410103001", "QUEROSENE"),
				new KeyValuePair<string, string>("620505001", "TROCA_OLEO")
			};
			// Name checks run first and ignore case, so a product named "Arla 32" is ARLA32
			// whatever its ANP code; a null name throws.
			if (produtoNome.ToUpper().Contains("ARLA"))
			{
				return "ARLA32";
			}
			if (produtoNome.ToUpper().Contains("GNV"))
			{
				return "GNV";
			}
			// An empty idAnp is contained in every key and a null one makes Contains throw; the
			// check below turns the empty case, and the no-match case with its null Value, into
			// OUTRO.
			KeyValuePair<string, string> modalidade = modalidades.FirstOrDefault((KeyValuePair<string, string> a) => a.Key.Contains(idAnp));
			if (!string.IsNullOrEmpty(idAnp) && !string.IsNullOrEmpty(modalidade.Value))
			{
				return modalidade.Value;
			}
			return "OUTRO";
		}

		/// <summary>
		/// Always POSTs; nothing is sent when Token or Url is empty, and reference types then come
		/// back null.
		/// </summary>
		private T SendIntegration<T>(string method, object values)
		{
			if (!IsValidado)
			{
				return default(T);
			}
			return RestHelper.DoRequest<T>(VerbsEnum.POST, Url, method, values, string.Empty, null, Array.Empty<KeyValuePair<string, string>>());
		}
	}
}
