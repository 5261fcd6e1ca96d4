/*
 * Entity of display details for one fiscal document, keyed by InformacaoId and navigating to
 * DFInformacao.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais
{
    public class DFViewInfo : EntityBase
    {
        public long InformacaoId { get; set; }
        /// <summary>
        /// These flags and labels are stored values; nothing in this class derives them from
        /// Informacao.
        /// </summary>
        public bool AbsManual { get; set; }
        public string CodigoVenda { get; set; }
        public string EntidadeCodigo { get; set; }
        public string EntidadeNome { get; set; }
        public string Origem { get; set; }
        public bool PossuiCCe { get; set; }
        public bool Referida { get; set; }
        public bool Referenciante { get; set; }
        public string Situacao { get; set; }
        public string TipoVenda { get; set; }

        public virtual DFInformacao Informacao { get; set; }
    }
}
