/*
 * List row for one posting on a financial title, with dates, reversal flag, type and decimal rate
 * and value. TituloFinanceiroList holds its amounts as double.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Lists
{
    public class TituloLancamentoList : ListBase
    {
        #region Propriedades
        public long Id { get; set; }
        public DateTime DataLancamento { get; set; }
        public DateTime DataMovimento { get; set; }
        public bool Estornado { get; set; }
        public long LancamentoId { get; set; }
        public string Tipo { get; set; }
        public string TipoId { get; set; }
        public decimal Taxa { get; set; }
        public decimal Valor { get; set; }
        #endregion
    }
}
