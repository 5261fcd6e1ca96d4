/*
 * A customer group summary with a string Id, code, name, nullable current-account id, and flags
 * for special customers and credit limit.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades.Proxy
{
  public class GrupoInfo : EntityProxyBase
  {
    public string Id { get; set; }
    public bool ClienteEspecial { get; set; }
    public string Codigo { get; set; }
    public int? ContaCorrenteId { get; set; }
    public string Nome { get; set; }
    public bool PossuiLimiteCredito { get; set; }
  }
}
