using System;

namespace FenteDex.BaseModels.Leiautes.DFe
{
    /// <summary>
    /// Informação do imposto devolvido
    /// UB01-B14
    /// </summary>
    [Serializable]
    public class impostoDevol
    {
        /// <summary>
        /// Percentual da mercadoria devolvida em relação ao valor total constante da NF de venda
        /// UB01-B14
        /// </summary>
        public string pDevol { get; set; }

        /// <summary>
        /// Informação do IPI devolvido
        /// </summary>
        public IPIDevol IPI { get; set; }

    }
}
