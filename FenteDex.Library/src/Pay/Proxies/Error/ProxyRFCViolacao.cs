namespace FenteDex.Library.Pay.Proxies.Error
{
    /// <summary>
    /// Each entry is one rejected field of the request. Any of the three fields may be missing.
    /// </summary>
    public class ProxyRFCViolacao
    {
        /// <summary>
        /// Which member of the form ...
        /// </summary>
        public string razao { get; set; }

        /// <summary>
        /// received an inappropriate value.
        /// </summary>
        public string propriedade { get; set; }

        public string valor { get; set; }
    }
}
