/*
 * Row shape for listing reconciliations, with the stock name and a product count already resolved
 * as plain values.
 */
using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Estoques.Lists
{
    public class ConciliacaoEstoqueList : ListBase
    {
        public int Id { get; set; }
        public bool Balancete { get; set; }
        public DateTime DataHoraAbertura { get; set; }
        public DateTime? DataHoraFechamento { get; set; }
        public Guid EstoqueId { get; set; }
        public string EstoqueNome { get; set; }
        public int QtdProduto { get; set; }
    }
}
