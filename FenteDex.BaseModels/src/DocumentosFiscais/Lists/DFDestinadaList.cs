using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais.Lists
{
    /// <summary>
    /// Propriedade Lists do Relatorio de Movimentações de Arquivos XML (CTE, NFE, NFCe) - Utilidades/Consulta DF Destinatada
    /// </summary>
    public class DFDestinadaList : ListBase
    {
        /// <summary>
        /// ChaveAcesso is kept as a string, so any leading zeros in the access key are preserved as
        /// received.
        /// </summary>
        public string ChaveAcesso { get; set; }
        public DateTime DataEmissao { get; set; }
        public string EmitenteCodigo { get; set; }
        public string EmitenteNome { get; set; }
        public string Numero { get; set; }
        public string Serie { get; set; }
        public string Situacao { get; set; }
        public string SituacaoManifestacao { get; set; }
        /// <summary>
        /// Valor is Double here while the payment and card models use decimal, so totals mixed
        /// across them need an explicit conversion.
        /// </summary>
        public Double Valor { get; set; }

    }
}
