/*
 * Club Petro client for the loyalty-program contract. Cancela, ValidaCodigo and Venda each build a
 * request object, send it to the "/erp-sales-receiver" path through SendIntegration (DELETE for
 * cancellation, POST otherwise) and log request and response; what they return does not depend on
 * that response. SendIntegration returns the type's default without a request whenever the token
 * or Url is empty.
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
using FenteDex.ProgramaFidelidade.ClubPetro.Proxy;

namespace FenteDex.ProgramaFidelidadeHelpers.ClubPetro.Consultas
{
	public class FidelidadeClubPetro : IProgramaFidelidade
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

		public enum_ProgramaFidelidade Id => enum_ProgramaFidelidade.ClubPetro;

		/// <summary>
		/// Both token and Url must be non-empty; otherwise every request is skipped.
		/// </summary>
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

		public string Nome => "Club Petro";

		public FidelidadeClubPetro(string token, string url, string idEmpresa)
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
				// An empty authorization id returns false before any request is built.
				if (string.IsNullOrEmpty(idAuth))
				{
					return false;
				}
				CancelarVenda cancelarVenda = new CancelarVenda
				{
					tax_code = idAuth
				};
				// The cancellation goes out as a DELETE with a body whose tax_code is the
				// authorization id.
				bool retorno = SendIntegration<bool>(VerbsEnum.DELETE, "/erp-sales-receiver", cancelarVenda);
				Logger.Info("*** Cancelamento ***\n\nREQ :" + JsonConvert.SerializeObject(cancelarVenda, Formatting.Indented) + "\nRESP:" + JsonConvert.SerializeObject(retorno, Formatting.Indented));
				// Returns true once the call completes without throwing; the response, false when
				// the call was skipped, is only logged.
				return true;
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
				return true;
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
				// One PosVenda per product with no properties assigned here; the query is
				// deferred, so nothing is built if the client is not configured.
				IEnumerable<PosVenda> source = produtos.Select((ProdutosAD a) => new PosVenda());
				// Unconfigured clients return null instead of the product list.
				if (!IsValidado)
				{
					return null;
				}
				bool retorno = SendIntegration<bool>(VerbsEnum.POST, "/erp-sales-receiver", source);
				Logger.Info("*** Valida Codigo ***\n\nREQ :" + JsonConvert.SerializeObject(source, Formatting.Indented) + "\nRESP:" + JsonConvert.SerializeObject(retorno, Formatting.Indented));
				// The input list is returned unchanged; the response only goes to the log.
				return produtos;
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
				// Only the authorization id is assigned, as tax_code; documento and payments are
				// not used.
				PosVenda value = new PosVenda
				{
					tax_code = idAuth
				};
				bool retorno = SendIntegration<bool>(VerbsEnum.POST, "/erp-sales-receiver", value);
				Logger.Info("*** Vendas (" + ((!isOffline) ? "AUTORIZAÇÃO" : "CONTINGENCIA") + ") ***\n\nREQ :" + JsonConvert.SerializeObject(value, Formatting.Indented) + "\nRESP:" + JsonConvert.SerializeObject(retorno, Formatting.Indented));
				// Returns true whenever no exception occurs; isOffline only switches the log label
				// between AUTORIZAÇÃO and CONTINGENCIA.
				return true;
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				throw new Exception("Ocorreu um erro ao setar a venda.\n" + ex.FullMessageException());
			}
		}

		/// <summary>
		/// Here the caller chooses the verb, and the method paths passed in already begin with "/".
		/// </summary>
		private T SendIntegration<T>(VerbsEnum verb, string method, object values)
		{
			if (!IsValidado)
			{
				return default(T);
			}
			return RestHelper.DoRequest<T>(verb, Url, method, values, string.Empty, null, Array.Empty<KeyValuePair<string, string>>());
		}
	}
}
