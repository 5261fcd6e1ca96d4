using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Classe auxiliar para ser utilizada antes de se criar o inventario
    /// O browse do inventario acessa o banco duas vezes: uma para montar o cabeçalho e outra para buscar os itens
    /// </summary>
    public class InventarioDados : EntityBase
    {
        /// <summary>
        /// ID do inventario na FenteDex
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Data do inventario
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// ID do estoque que será utilizado no browse
        /// </summary>
        public string EstoqueId { get; set; }

        /// <summary>
        /// Estoque que será utilizado
        /// </summary>
        public string EstoqueDescricao { get; set; }

        /// <summary>
        /// Itens pertecentes ao inventario em um determinado estoque
        /// </summary>
        public List<InventariosItens> Itens { get; set; }

        /// <summary>
        /// Quantidade
        /// </summary>
        public string Quantidade { get; set; }

        /// <summary>
        /// Valor total do estoque
        /// </summary>
        public string ValorEstoque { get; set; }
    }
}
