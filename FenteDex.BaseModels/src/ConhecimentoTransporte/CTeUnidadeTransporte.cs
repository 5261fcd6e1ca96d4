using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.ConhecimentoTransporte
{
    public partial class CTeUnidadeTransporte : EntityBase
    {
        /// <summary>
        /// True when this unit is nested inside another, which is named by UnidadeCargaId.
        /// </summary>
        public bool UnidadeRecursiva { get; set; }

        public long Id { get; set; }

        public long DocumentoId { get; set; }

        public string Identificacao { get; set; }

        /// <summary>
        /// Share of the document quantity assigned to this unit.
        /// </summary>
        public decimal QuantidadeRateada { get; set; }

        public string TipoUnidade { get; set; }

        public string Unidade { get; set; }

        /// <summary>
        /// Id da unidade de carga a qual esta unidad de transporte pertence
        /// </summary>
        public long? UnidadeCargaId { get; set; }

        #region Classes Extendidas

        /// <summary>
        /// Parent document, linked by DocumentoId.
        /// </summary>
        [ForeignKeyRelation(EntityType = typeof(CTeDocumento))]
        public virtual CTeDocumento Documento { get; set; }
       
        /// <summary>
        /// Caso esteja unidade for do tipo container, poderão existir veiculos, reboques ou semi rebodados dentro desse container.
        /// Essa relação se dá pela coluna [UnidadeCargaId]
        /// </summary>
        public virtual CTeUnidadeTransporte UnidadesTransporte { get; set; }


        /// <summary>
        /// Caso esteja unidade for do tipo [01-Container],
        /// poderão existir veiculos(Veiculo, Reboque, SemiReboque, Unidade...) dentro dessa 
        /// unidade de carga interna. Essa relação se dá pela coluna [UnidadeCargaId]
        /// </summary>
        [ForeignKeyRelation(EntityType = typeof(CTeUnidadeTransporte),
            DetailField = "UnidadeCargaId", RelationType = RelationType.OneToMany)]
        public virtual ICollection<CTeUnidadeTransporte> UnidadesCarga { get; set; }

        /// <summary>
        /// Seals link back through UnidadeTransporteId.
        /// </summary>
        [ForeignKeyRelation(EntityType = typeof(CTeLacre))]
        public virtual ICollection<CTeLacre> Lacres { get; set; }
        #endregion
    }
}
