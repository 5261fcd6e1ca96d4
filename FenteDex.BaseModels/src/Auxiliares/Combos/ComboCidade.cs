/*
 * City picker item; UF holds a short, the same type as Estado.Id.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Combos
{
    public class ComboCidade
    {
        public int Id { get; set; }
        public string Nome { get; set; }
        public short UF { get; set; }
    }
}
