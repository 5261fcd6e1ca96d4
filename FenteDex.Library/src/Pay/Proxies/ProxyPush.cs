namespace FenteDex.Library.Pay.Proxies
{
    /// <summary>
    /// Contact data of the payer. The fields are free strings with no format check here.
    /// </summary>
    public class ProxyPush
    {
        /// <summary>
        /// Informe o CPF Ou CPNJ caso seja empresa
        /// </summary>
        public string Documento { get; set; }

        /// <summary>
        /// Email para Contacto
        /// </summary>
        public string EmailAddress { get; set; }

        public string Nome { get; set; }

        public string SobreNome { get; set; }

        public string Telefone { get; set; }
    }
}
