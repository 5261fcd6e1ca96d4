/*
 * Club Gas client for the loyalty-program contract. Only Sincroniza reaches the service: it maps
 * each product line to a price record stamped with the cleaned company identifier and posts the
 * list through SendIntegration, which skips the call when no Url is configured. The other contract
 * methods answer locally without sending a request.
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
using FenteDex.ProgramaFidelidade.ClubGas.Proxy;

namespace FenteDex.ProgramaFidelidadeHelpers.ClubGas.Consultas
{
	public class FidelidadeClubGas : IProgramaFidelidade
	{
		private readonly Logger Logger;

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

		public enum_ProgramaFidelidade Id => enum_ProgramaFidelidade.ClubGas;

		/// <summary>
		/// An empty or null Url is the only thing that disables requests here; no token is
		/// involved.
		/// </summary>
		public bool IsValidado
		{
			get
			{
				if (string.IsNullOrEmpty(Url))
				{
					return false;
				}
				return true;
			}
		}

		public string Nome => "Club Gas";

		public FidelidadeClubGas(string url, string idEmpresa)
		{
			Url = url;
			// Special characters are stripped once here; the result is sent as the Cnpj of each
			// price record.
			IdEmpresa = idEmpresa.RemoveSpecialChars();
			Logger = LogManager.GetLogger(GetType().FullName);
		}

		public bool Cancela(string idAuth, string documento)
		{
			try
			{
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
				// ValorAD is split by sign: -0.10 gives Acrescimo 0 and Desconto -0.10 (sign
				// kept), 0.25 gives Acrescimo 0.25 and Desconto 0, and 0 gives both 0.
				IEnumerable<PrecoData> source = from a in produtos
				select new PrecoData
				{
					Cnpj = IdEmpresa,
					Acrescimo = ((a.ValorAD > 0f) ? a.ValorAD : 0f),
					Desconto = ((a.ValorAD < 0f) ? a.ValorAD : 0f),
					Aplicativo = "ClubGas",
					Combustivel = a.ProdutoNome,
					IdProduto = a.ProdutoCodigo,
					IdAnp = a.ProdutoANP,
					Qtde = a.Qtde,
					Valor = (decimal)a.ValorUnitario,
					IsDesativado = !a.IsAtivo
				};
				bool? retorno = SendIntegration<bool?>("updateprecos", source.ToList());
				if (retorno.HasValue)
				{
					Logger.Info("*** Sincronização Preços ***\n\nREQ :" + JsonConvert.SerializeObject(source, Formatting.Indented) + "\nRESP:" + JsonConvert.SerializeObject(retorno, Formatting.Indented));
				}
				// Success means a boolean came back, even false; a skipped call yields null and so
				// false, and nothing is logged.
				return retorno.HasValue;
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
				return null;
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
				return true;
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				throw new Exception("Ocorreu um erro ao setar a venda.\n" + ex.FullMessageException());
			}
		}

		private T SendIntegration<T>(string method, object values)
		{
			if (!IsValidado)
			{
				return default(T);
			}
			// Adds a leading slash to method only when Url has no trailing one: "updateprecos"
			// becomes "/updateprecos" for a Url ending in "api", but stays as is for one ending in
			// "api/".
			if (!Url.EndsWith("/"))
			{
				method = "/" + method;
			}
			return RestHelper.DoRequest<T>(VerbsEnum.POST, Url, method, values, string.Empty, null, Array.Empty<KeyValuePair<string, string>>());
		}
	}
}
