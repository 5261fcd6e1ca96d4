/*
 * List row for a movement on a chart-of-accounts entry. Its date-times are preformatted strings,
 * and it carries company, a Partida flag, the value and a running accumulated value.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Lists
{
    public class MovimentacoesPCList : ListBase
    {
        #region Propriedades

        public long Id { get; set; }

        public string DataHoraMovimento { get; set; }
        public string DataHoraConciliacao { get; set; }
        public Guid EmpresaId { get; set; }
        public bool Partida { get; set; }
        public double Valor { get; set; }
        public double ValorAcumulado { get; set; }

        #endregion Propriedades
    }
}
