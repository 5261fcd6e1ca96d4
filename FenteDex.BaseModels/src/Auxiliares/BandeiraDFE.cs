/*
 * Card brand entity keyed by an int Codigo, with its name and the Cartao records linked to it.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Financeiro;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class BandeiraDFE : EntityBase
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
        public virtual ICollection<Cartao> Cartoes { get; set; }
    }
}
