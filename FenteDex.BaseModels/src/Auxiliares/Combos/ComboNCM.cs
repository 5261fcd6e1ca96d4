/*
 * NCM picker item: code, description and the description of its chapter.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares.Combos
{
    public class ComboNCM
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public string DescricaoCapitulo { get; set; }
    }
}
