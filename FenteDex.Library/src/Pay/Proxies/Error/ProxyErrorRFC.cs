/*
 * Holds the error body fields that PayException reads from a JSON server reply; any of them may be
 * null when absent.
 */
namespace FenteDex.Library.Pay.Proxies.Error
{
    public class ProxyErrorRFC
    {
        public string type { get; set; }

        public string title { get; set; }

        public string status { get; set; }

        public string detail { get; set; }

        public string correlationId { get; set; }

        public ProxyRFCViolacao[] violacoes { get; set; }
    }
}
