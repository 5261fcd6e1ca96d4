/*
 * Maps the media-send reply: the instance, the message timestamp and type, sender name, source and
 * status.
 */
using Newtonsoft.Json;

namespace FenteDex.Library.EvolutionAPI.POCO
{
  public class SendMediaResponse
  {
    [JsonProperty("instanceId")]
    public string InstanceId { get; set; }
    /// <summary>
    /// Held as a string here, unlike SendTextResponse, where the same key is a long.
    /// </summary>
    [JsonProperty("messageTimestamp")]
    public string MessageTimestamp { get; set; }
    [JsonProperty("messageType")]
    public string MessageType { get; set; }
    [JsonProperty("pushName")]
    public string PushName { get; set; }
    [JsonProperty("source")]
    public string Source { get; set; }
    [JsonProperty("status")]
    public string Status { get; set; }

  }
}
