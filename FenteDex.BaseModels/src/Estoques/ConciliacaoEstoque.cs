/*
 * A header ConciliacaoEstoque with opening and optional closing data, and its
 * ConciliacaoEstoqueItem rows holding per-product quantities; items point back through
 * ConciliacaoEstoqueId and are listed under ConciliacaoEstoqueItens.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Sistema;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Seguranca;

namespace FenteDex.BaseModels.Estoques
{
    public class ConciliacaoEstoque : EntityBase
    {
        public bool Consolidar { get; set; }
        public int Id { get; set; }
        public bool Balancete { get; set; }
        public DateTime DataHoraAbertura { get; set; }
        /// <summary>
        /// DataHoraFechamento and UsuarioFechamentoId are nullable while their opening counterparts
        /// are not, so a record can exist opened but not yet closed.
        /// </summary>
        public DateTime? DataHoraFechamento { get; set; }
        public Guid EstoqueId { get; set; }
        public string Observacao { get; set; }
        public string TransacaoId { get; set; }
        public Guid UsuarioAberturaId { get; set; }
        public Guid? UsuarioFechamentoId { get; set; }

        public virtual Estoque Estoque { get; set; }
        public virtual Transacao Transacao { get; set; }
        public virtual Transacao TransacaoFechamento { get; set; }
        public virtual Usuario UsuarioAbertura { get; set; }
        public virtual Usuario UsuarioFechamento { get; set; }
        public virtual ICollection<ConciliacaoEstoqueItem> ConciliacaoEstoqueItens { get; set; }
    }

    public class ConciliacaoEstoqueItem : EntityBase
    {
        public int Id { get; set; }
        public int ConciliacaoEstoqueId { get; set; }
        public DateTime? DataHoraInicio { get; set; }
        public int Index { get; set; }
        public int ProdutoId { get; set; }
        public string ProdutoDescricao { get; set; }
        /// <summary>
        /// QuantidadeDiferenca is stored as its own field beside QuantidadeInicial and
        /// QuantidadeFinal; nothing in this class computes it from them.
        /// </summary>
        public decimal QuantidadeDiferenca { get; set; }
        public decimal QuantidadeFinal { get; set; }
        public decimal QuantidadeInicial { get; set; }
        public decimal ValorCusto { get; set; }

        public virtual ConciliacaoEstoque ConciliacaoEstoque { get; set; }
        public virtual Produtos.Produto Produto { get; set; }
    }
}
