/*
 * Payment condition picker item with a string id and name.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Combos
{
    public class ComboCondicaoPagamento
    {
        public string Id { get; set; }
        public string Nome { get; set; }
    }
}
