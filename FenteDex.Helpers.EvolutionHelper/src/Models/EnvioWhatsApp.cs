/*
 * Holds the settings for a single send request. IsValid requires the API key and URL and the
 * company and origin ids to be non-empty, and does not look at Tipo.
 */
namespace FenteDex.Helpers.EvolutionHelper.Models
{
    public class EnvioWhatsApp
    {
        public string ApiKey { get; set; }
        public string ApiUrl { get; set; }
        public string EmpresaId { get; set; }
        public string OrigemId { get; set; }
        public WhatsAppEnvioContextoEnum Tipo { get; set; }

        public bool IsValid() => !string.IsNullOrEmpty(ApiKey) && !string.IsNullOrEmpty(ApiUrl) && !string.IsNullOrEmpty(EmpresaId) && !string.IsNullOrEmpty(OrigemId);
    }
}
