/*
 * Maps dtk.sis01_mapeamentosintegracao, keyed jointly by Id (nvarchar(10)) and Integracao
 * (nvarchar(6)), so the same Id may repeat under different Integracao values.
 */
using FenteDex.Library.BaseObjects;

namespace Evnobex.DataTrack.EFModel.Data;

public class MapeamentoIntegracao : EntityBase
{
    public string ScriptDadosArquivo { get; set; }

    public string Id { get; set; }

    public string Integracao { get; set; }

    public int CargaInicialOrdem { get; set; }

    public string ParametroDef { get; set; }

    public string ScriptDelete { get; set; }

    /// <summary>
    /// ScriptSelect, ScriptWhereInitial and ScriptWhereTrigger are required varchar(MAX) columns.
    /// ScriptDelete may be null.
    /// </summary>
    public string ScriptSelect { get; set; }

    public string ScriptWhereInitial { get; set; }

    public string ScriptWhereTrigger { get; set; }

    /// <summary>
    /// Stored in column sis01_tabelasmonitoras as a required varchar(300).
    /// </summary>
    public string TabelasMonitorados { get; set; }

    public string TabelasStamp { get; set; }

    public string TriggerFiltro { get; set; }

    public string TriggerFiltroSubscriber { get; set; }
}
