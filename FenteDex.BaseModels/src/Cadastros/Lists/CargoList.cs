/*
 * Row for a job-role list. The five role flags are separate booleans, so one role can set several
 * of them at once.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros.Lists
{
    public class CargoList : ListBase
    {
        public int Id { get; set; }

        public bool Caixeiro { get; set; }

        public bool Cobrador { get; set; }

        public bool Entregador { get; set; }

        public bool Gerente { get; set; }

        public string Nome { get; set; }

        public bool Vendedor { get; set; }
    }
}
