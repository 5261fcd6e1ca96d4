/*
 * Links a person, identified by CpfCnpj and Nome, to one Entidade through EntidadeId and the
 * Entidade navigation.
 */
using System;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades
{
  public class AutorizadoDownloadNFe : EntityBase
  {
    public string CpfCnpj { get; set; }
    public Guid EntidadeId { get; set; }
    public string Nome { get; set; }
    public virtual Entidade Entidade { get; set; }
  }
}
