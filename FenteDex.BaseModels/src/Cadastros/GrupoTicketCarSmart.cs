/*
 * GrupoTicketCarSmart entity, holding an integer id and a name.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros
{
    public class GrupoTicketCarSmart : EntityBase
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
