/*
 * Plain HoldingId and Telefone pair; EvolutionAPI's methods take their inputs as separate
 * arguments instead.
 */
using FenteDex.Library.DataObjects.MQProxys;

namespace FenteDex.Library.EvolutionAPI.POCO
{
  public class CreateInstanceRequest
  {
    public string HoldingId { get; set; }
    public string Telefone { get; set; }
  }
}
