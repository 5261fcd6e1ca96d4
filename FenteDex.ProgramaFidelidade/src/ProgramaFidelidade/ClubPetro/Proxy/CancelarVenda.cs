/*
 * Request body with a single tax_code field, which is left out of the JSON when null.
 */
namespace FenteDex.ProgramaFidelidade.ClubPetro.Proxy
{
    public class CancelarVenda : FenteDex.Library.BaseObjects.EntityProxyBase
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string tax_code { get; set; }
    }
}
