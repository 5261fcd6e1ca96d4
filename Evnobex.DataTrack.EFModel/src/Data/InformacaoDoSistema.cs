/*
 * Maps the single-table row dtk.sis00_informacoesdosistema, keyed by a Guid Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using FenteDex.Library.BaseObjects;

namespace Evnobex.DataTrack.EFModel.Data;

public class InformacaoDoSistema : EntityBase 
{
    //Propriedades campos DB
    public Guid Id { get; set; }
    /// <summary>
    /// Nullable varchar columns: MQUrl holds up to 200 characters, and each version string up to
    /// 20.
    /// </summary>
    public string MQUrl { get; set; }
    public string VersaoDb { get; set; }
    public string VersaoSistema { get; set; }
}
