/*
 * Row type extending ListBase for a pump seal's applied and substitute numbers and dates.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis.Lists
{
    public class LacreBombaUtilizadoList : ListBase
    {
        public int Id { get; set; }
        public string BombaId { get; set; }
        public DateTime DataAplicacao { get; set; }
        /// <summary>
        /// Nullable, unlike DataAplicacao, so an unset value stays null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? DataSubstituicao { get; set; }
        public string NumeroAplicado { get; set; }
        public string NumeroSubstituto { get; set; }
    }
}
