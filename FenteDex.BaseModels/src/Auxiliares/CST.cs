/*
 * Entity for a CST code of one Tributo, with indicator flags for IBS/CBS, monophase, reduction,
 * deferral and credit transfer, whether the code carries a rate, and its operation type.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class CST : EntityBase
    {
        public string Id { get; set; }
        /// <summary>
        /// String key of the owning tax, the same type as Tributo.Id.
        /// </summary>
        public string TributoId { get; set; }
        public string Descricao { get; set; }
        public bool IndAjustCompet { get; set; }
        public bool IndCredPresIBSZFM { get; set; }
        public bool IndDiferimento { get; set; }
        public bool IndIBSCBS { get; set; }
        public bool IndIBSCBSMono { get; set; }
        public bool IndReducao { get; set; }
        public bool IndRedutorBC { get; set; }
        public bool IndTransfCredito { get; set; }
        public bool PossuiAliquota { get; set; }
        public string TipoOperacao { get; set; }

        public virtual Tributo Tributo { get; set; }
    }
}
