/*
 * Wide product row for lists and searches, combining catalog codes, pricing, margins, permissions,
 * stock balances and a ValorPersonalizado value. Money and quantity fields are double here, while
 * ProdutoData uses decimal for the same prices, limits and quantities, so values copied between
 * the two can lose decimal precision.
 */
using System;
using FenteDex.BaseModels.Produtos.Proxy;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Lists
{
    public class ProdutoList : ListBase
    {
        /// <summary>
        /// Id is long here but int in ProdutoData, so copying it back needs a narrowing cast.
        /// </summary>
        public long Id { get; set; }
        public string Codigo { get; set; }
        public string CodigoCEST { get; set; }
        public string CodigoCFOP { get; set; }
        public string CodigoGTIN { get; set; }
        public string CodigoNCM { get; set; }
        public string CodigoDescricao { get; set; }
        public double CustoAtual { get; set; }
        /// <summary>
        /// Nullable here, while ProdutoData exposes deletion as the Excluido flag.
        /// </summary>
        public DateTime? DataExclusao { get; set; }
        public bool Desativado { get; set; }
        public string Descricao { get; set; }
        public string DescricaoReduzida { get; set; }
        public bool Entrada { get; set; }
        public int EscalaQuantidade { get; set; }
        public int EscalaValorUnitario { get; set; }
        public Guid? EstoqueId { get; set; }
        public double EstoqueInicial { get; set; }
        /// <summary>
        /// Total, intermediate, incoming and outgoing stock sit side by side. The class computes
        /// none of them from the others.
        /// </summary>
        public double Estoque { get; set; }
        public double Estoque_Intermediario { get; set; }
        public double Estoque_Entrada { get; set; }
        public double Estoque_Saida { get; set; }
        public int FichaTecnicaId { get; set; }
        public string GrupoDescricao { get; set; }
        public int GrupoId { get; set; }
        public bool Insumo { get; set; }
        public double LimiteComissao { get; set; }
        public double LimiteDesconto { get; set; }
        public double MargemLucro { get; set; }
        public bool ObterPesoBalanca { get; set; }
        public bool PermiteComissao { get; set; }
        public bool PermiteCustomizar { get; set; }
        public bool PermiteDesconto { get; set; }
        public bool PermiteInformarTotalNaVenda { get; set; }
        public bool PermiteVendaSemCusto { get; set; }
        public bool PossuiFichaTecnica { get; set; }
        public double PrecoVenda { get; set; }
        public double PrecoVendaComplementar { get; set; }
        public double PrecoVendaClienteEspecial { get; set; }
        public double QuantidadeEmbalagem { get; set; }
        /// <summary>
        /// These two are bool flags, not amounts.
        /// </summary>
        public bool QuantidadeMaxima { get; set; }
        public bool QuantidadeMinima { get; set; }
        public double QuantidadeVenda { get; set; }
        public bool Registrado { get; set; }
        public double Saldo { get; set; }
        public bool Saida { get; set; }
        public bool Sistema { get; set; }
        public int TipoProdutoId { get; set; }
        public string UnidadeMedidaId { get; set; }
        public double ValorCustoInicial { get; set; }
        /// <summary>
        /// Nothing in this class creates it, so it stays null unless set.
        /// </summary>
        public ValorPersonalizado ValorPersonalizado { get; set; }
    }
}
