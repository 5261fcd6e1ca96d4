/*
 * Describes one document of an Entidade: number, series, issuing body, issue and expiry dates and
 * place. It has optional Cidade and Estado links and a TPDocumento type selected by TipoId.
 */
using System;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades
{
  public class EntidadeDocumento : EntityBase
  {
    public int Id { get; set; }
    public string Categoria { get; set; }
    public int? CidadeId { get; set; }
    public DateTime? Emissao { get; set; }
    public Guid EntidadeId { get; set; }
    public short? EstadoId { get; set; }
    public string Info { get; set; }
    public string Numero { get; set; }
    public string OrgaoExpedidor { get; set; }
    public string Serie { get; set; }
    public string TipoId { get; set; }
    public DateTime? Vencimento { get; set; }
    /// <summary>
    /// EstadoSigla is a text state code kept beside the numeric EstadoId, and nothing here keeps
    /// the two in step.
    /// </summary>
    public string EstadoSigla { get; set; }

    public virtual Cidade Cidade { get; set; }
    public virtual Entidade Entidade { get; set; }
    public virtual Estado Estado { get; set; }
    public virtual TPDocumento Tipo { get; set; }
  }
}
