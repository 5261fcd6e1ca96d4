/*
 * Describes one document attached to a CTeInformacao record through CteInformacaoId. It can also
 * link to a fiscal document through DocumentoFiscalId, and it has a list of transport units that
 * point back through their DocumentoId.
 */
using System;
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.DocumentosFiscais;

namespace FenteDex.BaseModels.ConhecimentoTransporte
{
    public partial class CTeDocumento : EntityBase
    {
        public long Id { get; set; }

        public string ChaveAcesso { get; set; }

        public long CteInformacaoId { get; set; }

        /// <summary>
        /// DataEmissao is required and reads DateTime.MinValue if never set, while DataPrevista
        /// stays null when there is no expected date.
        /// </summary>
        public DateTime DataEmissao { get; set; }

        public DateTime? DataPrevista { get; set; }

        public string Descricao { get; set; }

        /// <summary>
        /// Null means no DFInformacao is linked. The DocumentoFiscal navigation below is marked as
        /// the owning side of this key.
        /// </summary>
        public long? DocumentoFiscalId { get; set; }

        public string Modelo { get; set; }

        public string Numero { get; set; }

        public string PinSuframa { get; set; }

        public short TipoDocumento { get; set; }

        public short TipoUnidade { get; set; }

        public decimal ValorDocumento { get; set; }
        #region Classes Extendidas

        [ForeignKeyRelation(EntityType = typeof(CTeInformacao))]
        public virtual CTeInformacao Informacao { get; set; }

        [ForeignKeyRelation(EntityType = typeof(CTeUnidadeTransporte))]
        public virtual ICollection<CTeUnidadeTransporte> UnidadesTransporte { get; set; }

        [ForeignKeyRelation(EntityType = typeof(DFInformacao), IsForeignKeyOwner = true)]
        public virtual DFInformacao DocumentoFiscal { get; set; }
        #endregion
    }
}
