/*
 * A seller summary with a Guid Id and an optional linked user. Vendedor is a nullable bool, so it
 * can be unset as well as true or false.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades.Proxy
{
  public class VendedorInfo : EntityProxyBase
  {
    public Guid Id { get; set; }
    public string Codigo { get; set; }    
    public string Matricula { get; set; }
    public string Nome { get; set; }
    public Guid? UsuarioId { get; set; }
    public string UsuarioNome
    {
      get; set;
    }
    public bool? Vendedor { get; set; }
  }
}
