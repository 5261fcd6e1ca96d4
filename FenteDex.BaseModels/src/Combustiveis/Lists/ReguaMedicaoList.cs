/*
 * Ruler row extending ListBase; its null!-initialized strings are null until assigned.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis.Lists;

public class ReguaMedicaoList : ListBase
{
    public string Id { get; set; } = null!;
    public bool Desativado { get; set; }
    public string Descricao { get; set; } = null!;
}
