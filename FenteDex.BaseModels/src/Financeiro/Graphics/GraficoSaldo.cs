/*
 * Holds one balance series for a chart: an account label and its list of period and value points.
 * The list starts empty, so items can be added without a null check.
 */
using System.Collections.Generic;
using System.Linq;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Graphics
{
    public class GraficoSaldo : EntityBase
    {
        #region Properties & Lookup
        public string Conta { get; set; }
        public List<GraficoSaldoItem> Data { get; set; } = new List<GraficoSaldoItem>();
        #endregion
    }

    public class GraficoSaldoItem : EntityBase
    {
        #region Propriedades

        public string Periodo { get; set; }

        public decimal Valor { get; set; }

        #endregion
    }
}
