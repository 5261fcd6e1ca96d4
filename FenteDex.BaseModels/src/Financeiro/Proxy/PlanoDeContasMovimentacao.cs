/*
 * Movement summary for one chart-of-accounts entry of a company at a time: count, total debits,
 * total credits and balance, with an Agrupar flag and the detail lines in Itens.
 */
using System;
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    public class PlanoDeContasMovimentacao : EntityBase
    {
        public bool Agrupar { get; set; }
        public Guid EmpresaId { get; set; }
        public DateTime DataHoraMovimento { get; set; }
        public string PlanoDeContasId { get; set; }
        public string PlanoDeContasDescricao { get; set; }
        public int Quantidade { get; set; }
        public decimal TotalDebitos { get; set; }
        public decimal TotalCreditos { get; set; }
        public decimal Saldo { get; set; }
        /// <summary>
        /// Not created by the constructor, so Itens is null until a caller assigns a list.
        /// </summary>
        public List<PlanoDeContaMovimentacaoItens> Itens { get; set; }
        #region structors

        public PlanoDeContasMovimentacao()
        {
        }        

        #endregion
    }
}
