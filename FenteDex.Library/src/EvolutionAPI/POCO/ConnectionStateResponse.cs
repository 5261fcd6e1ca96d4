/*
 * Wraps the instance object that the server returns under "instance".
 */
using Newtonsoft.Json;

namespace FenteDex.Library.EvolutionAPI.POCO
{
  public class ConnectionStateResponse
  {
    [JsonProperty("instance")]
    public Instance Instance { get; set; }
  }
}
