/*
 * Records a dated entry for one Entidade, with a reason text and an int Tipo.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades
{
  public class Inadimplente : EntityBase
  {
    public Guid Id { get; set; }
    public DateTime Data { get; set; }
    public string Motivo { get; set; }
    public int Tipo { get; set; }
    public virtual Entidade Entidade { get; set; }
  }
}
