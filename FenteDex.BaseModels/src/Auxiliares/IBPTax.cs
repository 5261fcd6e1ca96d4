/*
 * Tax burden entry per state, NCM and Excecao, with national, imported, state and municipal
 * values, a Chave and a Vencimento date; it has no Id property.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class IBPTax : EntityBase
    {
        public short EstadoId { get; set; }
        public short Excecao { get; set; }
        public string NCMId { get; set; }
        public string Chave { get; set; }
        public decimal Estadual { get; set; }
        public decimal Importado { get; set; }
        public decimal Municipal { get; set; }
        public decimal Nacional { get; set; }
        public DateTime Vencimento { get; set; }

        public virtual Estado Estado { get; set; }
    }
}
