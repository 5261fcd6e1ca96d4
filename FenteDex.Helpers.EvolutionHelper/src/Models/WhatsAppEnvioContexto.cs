using FenteDex.BaseModels.Entidades.Proxy;

namespace FenteDex.Helpers.EvolutionHelper.Models
{
    /// <summary>
    /// Everything one recipient's send needs. NumeroFormatado is the national number; EvolutionAPI adds the country code.
    /// </summary>
    public class WhatsAppEnvioContexto
    {
        public DadosEnvioWhatsApp DadosEnvio { get; set; }
        public string ApiKey { get; set; }
        public string ApiUrl { get; set; }
        public string EmpresaId { get; set; }
        public EmpresaInfo EmpresaInfo { get; set; }
        public string NumeroFormatado { get; set; }
        /// <summary>
        /// Holds the enum's Description text, such as "DFe". It appears in message text and error
        /// text.
        /// </summary>
        public string Origem { get; set; }
        public string OrigemId { get; set; }
    }
}
