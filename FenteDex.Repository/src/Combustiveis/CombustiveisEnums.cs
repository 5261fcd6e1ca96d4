using System.ComponentModel;

namespace FenteDex.Repository.Combustiveis
{
    /// <summary>
    /// Tipo da entidade (tip01_id).
    /// </summary>
    public enum EntidadeTipo
    {
        [Description("FUN")]
        FUNCIONARIO
    }

    /// <summary>
    /// Tipo do monitor (cmb09_tipo).
    /// </summary>
    public enum TipoMonitorCombustivel
    {
        [Description("ABS")]
        ABASTECIMENTO
    }
}
