/*
 * Connection settings: web service credential text, HTTP flags, monitor communication type,
 * certification and system flags and the PDV id.
 */
using System.Web;

namespace FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy
{
    public class ProxySettingDB
    {
        public string Cred_WebService { get; set; } = string.Empty;
        public bool IsHttp { get; set; } = true;
        public bool IsHttpMonitor { get; set; } = true;

        public int Cred_TipoComunicacaoMonitorTPplus = 1;

        public bool IsCertificacao { get; set; }
        public bool IsSistemaTpPlus { get; set; }
        public int IdPDV { get; set; }
    }
}
