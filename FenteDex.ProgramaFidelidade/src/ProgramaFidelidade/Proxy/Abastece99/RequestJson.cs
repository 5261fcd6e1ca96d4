/*
 * Carries api_key, nonce_string, timestamp and signature as plain strings, without the
 * null-skipping attribute used by sibling proxies.
 */
namespace FenteDex.ProgramaFidelidade.Proxy.Abastece99
{
    public class RequestJson : FenteDex.Library.BaseObjects.EntityProxyBase
    {
        public string api_key { get; set; }
        public string nonce_string { get; set; }
        public string timestamp { get; set; }
        public string signature { get; set; }
    }
}
