/*
 * Row and filter shape for balances in which every field is a string, so each quantity or value is
 * held as text; EstoqueId and TipoProdutoId start with preset values rather than null on each new
 * instance.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Estoques.Lists
{
    public class SaldoEstoqueList : ListBase
    {
        public string Id { get; set; }
        public string Custo { get; set; }
        public string EmpresaId { get; set; }
        public string Estoque { get; set; }
        public string EstoqueId { get; set; } = "%";
        public string EstoqueSelecionado { get; set; }
        public string Quantidade { get; set; }
        public string TipoProdutoId { get; set; } = "2";
        public string ValorEstoque { get; set; }
    }
}
