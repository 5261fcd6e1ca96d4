/*
 * NCM entity keyed by its string code, with a description.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class NCM : EntityBase
    {
        public string Id { get; set; }        
        public string Descricao { get; set; }
    }
}
