/*
 * Links a Brinde to an optional product and an optional supplier, with REL14_PRD11XAssociacoes
 * rows kept in four collections.
 */
#region Using Directives

using System.Collections.Generic;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

#endregion

namespace FenteDex.BaseModels.Produtos
{
    public class Brinde: EntityBase
    {
        /// <summary>
        /// These three are List&lt;T&gt; while Associacoes is ICollection&lt;T&gt;; all four hold
        /// the same row type, and nothing here decides which rows go into which collection.
        /// </summary>
        public virtual List<REL14_PRD11XAssociacoes> AssociacoesClientes { get; set; }

        public virtual List<REL14_PRD11XAssociacoes> AssociacoesFPagto { get; set; }

        public virtual List<REL14_PRD11XAssociacoes> AssociacoesProdutos { get; set; }
        public int Id { get; set; }
        public string Descricao { get; set; }
        public int? ProdutoId { get; set; }
        public System.Guid? FornecedorId { get; set; }
        public virtual ICollection<REL14_PRD11XAssociacoes> Associacoes { get; set; }
        public virtual Produto Produto { get; set; }
        public virtual Entidade Fornecedor { get; set; }
        public virtual ICollection<REL13_PRD11XENT01> ParametrosBrinde { get; set; }
    }
}
