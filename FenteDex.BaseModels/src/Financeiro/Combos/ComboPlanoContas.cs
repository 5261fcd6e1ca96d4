/*
 * Chart of accounts picker item: string id and description.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Combos
{
    public class ComboPlanoContas
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
    }

}
