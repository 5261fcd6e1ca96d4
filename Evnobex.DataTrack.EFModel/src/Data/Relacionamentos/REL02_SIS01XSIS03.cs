/*
 * Records a load date, load quantity and status text for each mapping and subscriber pair.
 */
using System;

using FenteDex.Library.BaseObjects;

namespace Evnobex.DataTrack.EFModel.Data.Relacionamentos;

public class REL02_SIS01XSIS03 : EntityBase
{
    public string MapeamentoId { get; set; }
    public string SubscriberId { get; set; }
    public DateTime DataCarga { get; set; }
    public int QuantidadeCarga { get; set; }
    public string Status { get; set; }
}
