/*
 * Holds one row of a measuring ruler's table, pairing a reading with a litre amount; nothing here
 * sorts the rows or interpolates between them.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis
{
    public class ReguaMedicaoValores : EntityBase
    {
        public int Id { get; set; }
        public int ReguaMedicaoId { get; set; }
        public decimal Litros { get; set; }
        public decimal Leitura { get; set; }

        #region Propriedades de Relacionamento
        public virtual ReguaMedicao ReguaMedicao { get; set; }
        #endregion
    }
}
