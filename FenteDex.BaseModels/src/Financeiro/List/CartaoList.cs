/*
 * Defines two list-row shapes. FaturaDetalhe is an invoice-detail line with movement and due
 * dates, origin, a decimal value and a Selecionado flag. CartaoList is a card summary row with
 * brand, balance, administration rate, card type and supplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.List
{
    public class FaturaDetalhe : EntityProxyBase
    {

        #region Propriedades
        public long Id { get; set; }
        public DateTime DataMovimento { get; set; }
        public DateTime DataVencimento { get; set; }
        public string Historico { get; set; }
        public string Origem { get; set; }
        public string OrigemId { get; set; }
        public bool Selecionado { get; set; }
        public decimal Valor { get; set; }
        #endregion

    }
    public class CartaoList : ListBase
    {
        #region Properties & Lookup

        public int Id { get; set; }
        public string BandeiraDfe { get; set; }
        public string CC { get; set; }
        public bool IsDesativado { get; set; }
        public string Nome { get; set; }
        /// <summary>
        /// Saldo and TaxaAdm are double, while FaturaDetalhe.Valor is decimal, so moving amounts
        /// between them is a conversion.
        /// </summary>
        public double Saldo { get; set; }
        public double TaxaAdm { get; set; }
        public string TipoCartao { get; set; }
        public string Fornecedor { get; set; }
        #endregion
    }
}
