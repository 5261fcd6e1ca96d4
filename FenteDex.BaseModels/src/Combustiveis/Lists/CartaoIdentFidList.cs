/*
 * Row type extending ListBase for an identification card, with flags, level and permission codes
 * beside their descriptions, a memory position and an open fueling count.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis.Lists;

public class CartaoIdentFidList : ListBase
{
    /// <summary>
    /// null! assigns null, so these non-nullable strings hold null until set.
    /// </summary>
    public string Id { get; set; } = null!;
    public bool CartaoCoringa { get; set; }
    public bool Desativado { get; set; }
    public string FuncionarioNome { get; set; } = null!;
    public string Nivel { get; set; } = null!;
    public string NivelDescricao { get; set; } = null!;
    public string Permissao { get; set; } = null!;
    public string PermissaoDescricao { get; set; } = null!;
    public string PosicaoMemoria { get; set; } = null!;
    public int QtdeAbastecimentoAberto { get; set; }
    public bool SincronizarComTodosMonitores { get; set; }
}
