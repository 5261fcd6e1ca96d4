/*
 * Id and description pair for picking a CFOP in a list.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Combos
{
    public class ComboCFOP
    {
        public string Id { get; set; }
        public string Descricao { get; set; }        
    }
}
