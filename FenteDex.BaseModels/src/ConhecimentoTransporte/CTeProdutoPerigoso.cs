/*
 * Lists one dangerous product in a CTeCarga, tied by CargaId, with its NumeroONU, total articles
 * and volumes as decimals, and a unit of measure string.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.ConhecimentoTransporte
{
    public partial class CTeProdutoPerigoso : EntityBase
    {
        public long Id { get; set; }

        public long CargaId { get; set; }

        public string NumeroONU { get; set; }

        public decimal QuantidadeTotalArtigos { get; set; }

        public decimal QuantidadeTotalVolumes { get; set; }

        public string UnidadeMedida { get; set; }
        #region Classes Extendidas

        [ForeignKeyRelation(EntityType = typeof(CTeCarga))]
        public virtual CTeCarga Carga { get; set; }
        #endregion
    }
}
