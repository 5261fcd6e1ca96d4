/*
 * Search row extending ListBase linking a card Id to a custom value Id, with its Desativado flag
 * and level and permission descriptions.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis.Lists;

public class CartaoIdentFidSearchList : ListBase
{
    public string CartaoIdentFidId { get; set; } = default!;
    public int ValorPersonalizadoId { get; set; }
    public bool Desativado { get; set; }
    public string NivelDescricao { get; set; } = default!;
    public string PermissaoDescricao { get; set; } = default!;
}
