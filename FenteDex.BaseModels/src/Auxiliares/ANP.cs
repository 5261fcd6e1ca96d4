/*
 * Plain class, not derived from EntityBase, holding an ANP code with its name, AdRemICMS rate,
 * pBio and both units.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class ANP
    {
        public decimal AdRemICMS { get; set; }
        public string Codigo { get; set; }
        public string Nome { get; set; }
        public int pBio { get; set; }

        public string UnidadeGrandeza { get; set; }

        public string UnidadeMedida { get; set; }
    }
}
