/*
 * Operator picker item with string id, code, Matricula, name and an int CCId.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Combos
{
    public class ComboOperador
    {
        public string Id { get; set; }
        public int CCId { get; set; }
        public string Codigo { get; set; }
        public string Matricula { get; set; }
        public string Nome { get; set; }
    }    
}
