/*
 * Parameters for product lookups and stock movements: company, stock, product by id or code,
 * quantity, operation type, transaction and unit data. It includes nullable ids and a movement
 * date that may be absent. Empresaid is a string, not the Guid used by the cost entities.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Proxy
{
    public class ProdutoSearchParams : EntityProxyBase
    {
        public bool BloquearVendaSemEstoque { get; set; }

        public DateTime? DataMovimento { get; set; }

        public string Empresaid { get; set; }

        public string EstoqueId { get; set; }

        public string OrigemId { get; set; }

        public string ProdutoCodigo { get; set; }

        public int? ProdutoId { get; set; }

        public decimal Quantidade { get; set; }

        public bool Readonly { get; set; }

        public int? TipoId { get; set; }

        public string TipoOperacao { get; set; }

        public string TransacaoId { get; set; }

        public string UnidadeMedidaXml { get; set; }
    }
}
