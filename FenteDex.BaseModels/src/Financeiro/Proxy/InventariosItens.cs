using FenteDex.Library.BaseObjects;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Item de inventário de um produto e seus estoques. As flags Alterado, Excluido, Movimentado,
    /// Selecionado e SomentePartida são auxiliares de tela e de gravação, e não dados do produto.
    /// TipoProdutoId define a ordem na gravação: 0 provalísticos, 1 combustíveis, 2
    /// administrativos.
    /// </summary>
    public class InventariosItens : EntityBase
    {
        /// <summary>
        /// Flag auxiliar para definir se algum registro foi alterado
        /// </summary>
        public bool Alterado { get; set; }

        /// <summary>
        /// Flag para indicar se o produto é combustivel. (para barra de progresso)
        /// </summary>
        public bool Combustivel { get; set; }

        /// <summary>
        /// Custo médio do produto no estoque.
        /// </summary>
        public decimal CustoMedio { get; set; }

        /// <summary>
        /// ID da empresa na FenteDex
        /// </summary>
        public string EmpresaId { get; set; }

        /// <summary>
        /// Estoques gerados no INVENTÁRIO
        /// </summary>
        public List<InventariosItemEstoques> Estoques { get; set; }

        /// <summary>
        /// ID do estoque
        /// </summary>
        public string EstoqueId { get; set; }

        /// <summary>
        /// ID do estoque que pertence ao volume do tanque
        /// </summary>
        public string EstoqueVolumeId { get; set; }

        /// <summary>
        /// Descrição do estoque
        /// </summary>
        public string EstoqueDescricao { get; set; }

        /// <summary>
        /// Usado para flegar no repositorio todos os itens que foram excluidos
        /// </summary>
        public bool Excluido { get; set; }

        /// <summary>
        /// Auxiliar para verificar se teve movimentação do produto nos estoque
        /// </summary>
        public bool Movimentado { get; set; }

        /// <summary>
        /// ID do produto
        /// </summary>
        public int ProdutoId { get; set; }

        /// <summary>
        /// Código do produto
        /// </summary>
        public string ProdutoCodigo { get; set; }

        /// <summary>
        /// Nome do produto
        /// </summary>
        public string ProdutoDescricao { get; set; }

        /// <summary>
        /// ID do grupo do produto
        /// </summary>
        public int ProdutoGrupoId { get; set; }

        /// <summary>
        /// Grupo do produto
        /// </summary>
        public string ProdutoGrupoDescricao { get; set; }

        /// <summary>
        /// Quantidade
        /// </summary>
        public decimal Quantidade { get; set; }

        /// <summary>
        /// Quantidade de entrada do produto no estoque
        /// </summary>
        public decimal QuantidadeEntrada { get; set; }

        /// <summary>
        /// Quantidade de saída do produto no estoque
        /// </summary>
        public decimal QuantidadeSaida { get; set; }

        /// <summary>
        /// Quantidade máxima o quanto o estoque deverá comportar
        /// </summary>
        public decimal QuantidadeMaxima { get; set; }

        /// <summary>
        /// Quantidade mínima o quanto o estoque deverá comportar
        /// </summary>
        public decimal QuantidadeMinima { get; set; }

        /// <summary>
        /// Auxiliar para selecionar os itens
        /// </summary>
        public bool Selecionado { get; set; }

        /// <summary>
        /// Auxiliar para identificar os produtos que foram inseridos apenas na partida 
        /// </summary>
        public bool SomentePartida { get; set; }

        /// <summary>
        /// Flag auxiliar para ordenar os itens no repositorio no momento em que o mesmo for salvo
        /// 0 Provalisticos; 1 Combustíveis, 2 Administrativos
        /// </summary>
        public int TipoProdutoId { get; set; }

        /// <summary>
        /// Valor total do estoque
        /// </summary>
        public decimal ValorEstoque { get; set; }

        /// <summary>
        /// Valor de venda do produto
        /// </summary>
        public decimal ValorVenda { get; set; }
    }
}
