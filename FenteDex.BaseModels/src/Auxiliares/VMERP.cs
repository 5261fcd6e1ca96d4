/*
 * Entity holding a decimal Valor per NCM, UF, Regiao and Tipo, with no Id property.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class VMERP : EntityBase
    {
        public string NCM { get; set; }
        public string UF { get; set; }
        public string Regiao { get; set; }
        public string Tipo { get; set; }
        public decimal Valor { get; set; }
    }
}
