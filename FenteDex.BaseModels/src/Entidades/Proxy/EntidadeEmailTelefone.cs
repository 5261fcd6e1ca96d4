/*
 * A proxy holding just one email address and one phone number as strings.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades.Proxy
{
  public class EntidadeEmailTelefone : EntityProxyBase
  {
    public string Email { get; set; }
    public string Telefone { get; set; }
  }
}
