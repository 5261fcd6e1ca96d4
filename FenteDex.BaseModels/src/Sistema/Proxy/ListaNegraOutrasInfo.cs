/*
 * Extra details for an entry: block date, last movement date and value, registration,
 * partner-since date and current balance.
 */
using System;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema.Proxy
{
    public class ListaNegraOutrasInfo : EntityProxyBase
    {
        public DateTime? DataBloqueio { get; set; }
        public DateTime? DataUltMovimentacao { get; set; }
        public String Matricula { get; set; }
        /// <summary>
        /// Not nullable, so when unset it is DateTime.MinValue, unlike the two nullable dates
        /// above.
        /// </summary>
        public DateTime ParceiroDesde { get; set; }
        public decimal SaldoAtual { get; set; }
        public decimal ValorUltMovimentacao { get; set; }
    }
}
