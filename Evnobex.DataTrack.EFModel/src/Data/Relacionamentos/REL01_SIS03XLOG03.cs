/*
 * Links a subscriber to a payload load, recording start and end times and a restart count; DataFim
 * stays null until an end time is set.
 */
using System;

using FenteDex.Library.BaseObjects;

namespace Evnobex.DataTrack.EFModel.Data.Relacionamentos;

public class REL01_SIS03XLOG03 : EntityBase
{
    public long CargaId { get; set; }
    public string SubscriberId { get; set; }
    public DateTime DataInicio { get; set; }
    public DateTime? DataFim { get; set; }
    public int Reinicios { get; set; }
    public virtual Subscriber Assinante { get; set; }
    public virtual Payload Carga { get; set; }
}
