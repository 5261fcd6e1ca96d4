/*
 * Records a prior-document entity for a CTeInformacao record: its Guid, code, name,
 * InscricaoEstadual and type. It also holds child lists of electronic and paper prior documents
 * that reference it through DocumentoAnteriorId.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.ConhecimentoTransporte
{
    public partial class CTeDocumentoAnterior : EntityBase
    {
        /// <summary>
        /// EntidadeCodigo and EntidadeNome are plain text kept beside EntidadeId, so they can be
        /// read without loading the Entidade navigation.
        /// </summary>
        public string EntidadeCodigo { get; set; }

        public string EntidadeNome { get; set; }

        public long Id { get; set; }

        public long CteInformacaoId { get; set; }

        /// <summary>
        /// This is a non-nullable Guid, so an unset value is Guid.Empty rather than null.
        /// </summary>
        public Guid EntidadeId { get; set; }

        public string InscricaoEstadual { get; set; }

        public string TipoEntidade { get; set; }
        #region Classes Extendidas

        [ForeignKeyRelation(EntityType = typeof(CTeDocumentoAnteriorEletronico))]
        public virtual ICollection<CTeDocumentoAnteriorEletronico> DocumentosAnterioresEletronico { get; set; }

        [ForeignKeyRelation(EntityType = typeof(CTeDocumentoAnteriorPapel))]
        public virtual ICollection<CTeDocumentoAnteriorPapel> DocumentosAnterioresPapel { get; set; }

        [ForeignKeyRelation(EntityType = typeof(Entidade),
            IsForeignKeyOwner = true)]
        public virtual Entidade Entidade { get; set; }

        [ForeignKeyRelation(EntityType = typeof(CTeInformacao))]
        public virtual CTeInformacao Informacao { get; set; }
        #endregion
    }
}
