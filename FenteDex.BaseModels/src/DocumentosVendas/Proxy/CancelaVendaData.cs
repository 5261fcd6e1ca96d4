namespace FenteDex.BaseModels.DocumentosVendas.Proxy
{
    /// <summary>
    /// Flags describing a sale's state when a cancellation is requested, keyed by Id and
    /// TransacaoId.
    /// </summary>
    public class CancelaVendaData
    {
        public long Id { get; set; }

        /// <summary>
        /// CaixaConciliado
        /// </summary>
        public bool CaixaConciliado { get; set; }

        /// <summary>
        /// CaixaFechado
        /// </summary>
        public bool CaixaFechado { get; set; }

        /// <summary>
        /// TransacaoId
        /// </summary>
        public string TransacaoId { get; set; }

        /// <summary>
        /// VendaCancelada
        /// </summary>
        public bool VendaCancelada { get; set; }
    }
}
