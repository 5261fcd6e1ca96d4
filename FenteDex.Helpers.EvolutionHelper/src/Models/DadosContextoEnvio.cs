/*
 * Holds the configuration for one send call. GerarDadosWhatsApp builds it, then gets DadosEnvio
 * set or replaced for each recipient. The checks test the API settings, then the ids and the
 * loaded company.
 */
using FenteDex.BaseModels.Entidades.Proxy;

namespace FenteDex.Helpers.EvolutionHelper.Models
{
    public class DadosContextoEnvio
    {
        public string ApiKey { get; set; }
        public string ApiUrl { get; set; }
        public DadosEnvioWhatsApp DadosEnvio { get; set; }
        public string EmpresaId { get; set; }
        public EmpresaInfo EmpresaInfo { get; set; }
        public string OrigemId { get; set; }
        public WhatsAppEnvioContextoEnum Tipo { get; set; }

        public bool IsConfiguracaoApiValida() => !string.IsNullOrEmpty(ApiKey) && !string.IsNullOrEmpty(ApiUrl);

        public bool IsValid() => IsConfiguracaoApiValida() && !string.IsNullOrEmpty(EmpresaId) && !string.IsNullOrEmpty(OrigemId) && EmpresaInfo != null;
    }
}
