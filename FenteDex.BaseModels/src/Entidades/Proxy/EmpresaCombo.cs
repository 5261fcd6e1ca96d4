/*
 * A minimal company entry for selection lists; HoldingId is null when no holding is set.
 */
using System;

namespace FenteDex.BaseModels.Entidades.Proxy
{
  public class EmpresaCombo
  {
    public Guid Id { get; set; }
    public bool Holding { get; set; }
    public Guid? HoldingId { get; set; }
    public string NomeFantasia { get; set; }
  }
}
