/*
 * Custom price entry for a product and identifier with level, value type, decimal places and
 * value. It declares no Id property.
 */
using FenteDex.Library.BaseObjects;

namespace Evnobex.FuelMonitor.BaseModels
{
    public class PrecoPersonalizado : EntityBase
    {
        public int     CasasDecimais { get; set; }
        public int     ProdutoId { get; set; }
        public string  IdentificadorId { get; set; }
        public int     TipoValor { get; set; }
        public int     Nivel { get; set; }
        public decimal Valor { get; set; }       
    }
}
