/*
 * Maps dtk.sis02_mapeamentosintegracaopks, keyed by AssinanteId, MapeamentoId and
 * ValorNoPublicador together.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace Evnobex.DataTrack.EFModel.Data;

public class MapeamentoIntegracaoPK : EntityBase
{
    //Propriedades campos DB
    public Guid AssinanteId { get; set; }
    public string MapeamentoId { get; set; }
    public string ValorNoPublicador { get; set; }
    /// <summary>
    /// The two type fields are required with at most 15 characters each, and ValorNoAssinante is
    /// required with at most 45.
    /// </summary>
    public string TipoNoAssinante { get; set; }
    public string ValorNoAssinante { get; set; }
    public string TipoNoPublicador { get; set; }
}
