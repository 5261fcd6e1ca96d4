/*
 * Holds one paper prior document, with its number, series, sub-series, type and issue date,
 * belonging to a CTeDocumentoAnterior through DocumentoAnteriorId.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.ConhecimentoTransporte
{
    public partial class CTeDocumentoAnteriorPapel : EntityBase
    {
        public long Id { get; set; }

        public DateTime DataEmissao { get; set; }

        public long DocumentoAnteriorId { get; set; }

        public string Numero { get; set; }

        public string Serie { get; set; }

        public string SubSerie { get; set; }

        /// <summary>
        /// TipoDocumento is a string here, unlike the short TipoDocumento on CTeDocumento.
        /// </summary>
        public string TipoDocumento { get; set; }
        #region Classes Extendidas

        [ForeignKeyRelation(EntityType = typeof(CTeDocumentoAnterior))]
        public virtual CTeDocumentoAnterior DocumentoAnterior { get; set; }
        #endregion
    }
}
