/*
 * Simple lookup pair of string Id and Descricao, with no relations.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Tipos
{
    public partial class TPNegociacoesAD : EntityBase
    {
        public string Id { get; set; }

        public string Descricao { get; set; }
    }
}
