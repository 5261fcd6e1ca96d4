/*
 * Entity search result with code, name, limit, current balance and available balance.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Proxy
{
    public class EntidadePesquisa : EntityProxyBase
    {
        public Guid Id { get; set; }
        public string Codigo { get; set; }
        public string Nome { get; set; }
        public decimal Limite { get; set; }
        public decimal SaldoAtual { get; set; }
        public decimal SaldoDisponivel { get; set; }
    }
}
