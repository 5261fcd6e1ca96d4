/*
 * Request body for the PostoAki cancel-sale call; any property left null is omitted from the
 * serialized JSON.
 */
using Newtonsoft.Json;
using FenteDex.Library.BaseObjects;

namespace FenteDex.ProgramaFidelidade.PostoAki.Proxy
{
	public class CancelarVenda : EntityProxyBase
	{
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string tokenIntegracao
		{
			get;
			set;
		}

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string chaveAutenticacao
		{
			get;
			set;
		}
	}
}
