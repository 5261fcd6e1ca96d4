/*
 * Links one electronic prior document, identified by ChaveAcesso, to its CTeDocumentoAnterior
 * parent through DocumentoAnteriorId, and optionally to a DFInformacao record.
 */
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.ConhecimentoTransporte
{
    public partial class CTeDocumentoAnteriorEletronico : EntityBase
    {
        public long Id { get; set; }

        public long DocumentoAnteriorId { get; set; }

        /// <summary>
        /// Because this is nullable, the row can exist without a linked DFInformacao.
        /// </summary>
        public long? DocumentoFiscalId { get; set; }

        public string ChaveAcesso { get; set; }
        #region Classes Extendidas

        [ForeignKeyRelation(EntityType = typeof(CTeDocumentoAnterior))]
        public virtual CTeDocumentoAnterior DocumentoAnterior { get; set; }

        [ForeignKeyRelation(EntityType = typeof(DFInformacao), IsForeignKeyOwner = true)]
        public virtual DFInformacao DocumentoFiscal { get; set; }
        #endregion
    }
}
