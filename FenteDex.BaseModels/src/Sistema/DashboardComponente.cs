/*
 * DashboardComponente describes a dashboard item, its column and row sizes, and the
 * REL07_SIS12xENT01xSEG02 rows linked to it, keyed by a string Id.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
    public class DashboardComponente : EntityBase
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string Nome { get; set; }
        public string Imagem { get; set; }
        public int TamanhoColuna { get; set; }
        public int TamanhoLinha { get; set; }
        public virtual ICollection<REL07_SIS12xENT01xSEG02> DashboardParametros { get; set; }
    }
}
