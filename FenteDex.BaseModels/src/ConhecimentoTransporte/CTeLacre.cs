/*
 * Holds one seal number attached to a CTeUnidadeTransporte through UnidadeTransporteId. The
 * UnidadeTransporte navigation points back at that unit.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.ConhecimentoTransporte
{
    public partial class CTeLacre : EntityBase
    {
        public long Id { get; set; }

        /// <summary>
        /// Id da unidade de transporte
        /// </summary>
        public long UnidadeTransporteId { get; set; }

        public string Numero { get; set; }
        #region Classes Extendidas

        [ForeignKeyRelation(EntityType = typeof(CTeUnidadeTransporte))]
        public virtual CTeUnidadeTransporte UnidadeTransporte { get; set; }
        #endregion
    }
}
