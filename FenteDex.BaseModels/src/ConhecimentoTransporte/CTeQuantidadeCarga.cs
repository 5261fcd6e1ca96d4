/*
 * Holds one measured quantity line of a CTeCarga, tied through CargaId, with a measure code,
 * quantity, measure type and cargo value.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.ConhecimentoTransporte
{
    public partial class CTeQuantidadeCarga : EntityBase
    {
        public long Id { get; set; }

        public long CargaId { get; set; }

        public string CodigoMedida { get; set; }

        public decimal Quantidade { get; set; }

        /// <summary>
        /// Valor: 01 - Kg – Quilograma; 02 - '- Litros, 03 - MMBTU.
        /// </summary>
        public string TipoMedida { get; set; }

        public decimal ValorCarga { get; set; }
        #region Classes Extendidas

        /// <summary>
        /// Unlike the other shown CTeCarga children, this link sets IsForeignKeyOwner to true.
        /// </summary>
        [ForeignKeyRelation(EntityType = typeof(CTeCarga), IsForeignKeyOwner = true)]
        public virtual CTeCarga Carga { get; set; }
        #endregion
    }
}
