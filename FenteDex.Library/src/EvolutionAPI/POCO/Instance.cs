/*
 * Describes an instance; it serves both as the create request body and as the instance block
 * inside replies.
 */
using Newtonsoft.Json;

namespace FenteDex.Library.EvolutionAPI.POCO
{
  public class Instance
  {
    /// <summary>
    /// When serialized, null strings are left out, so a request body carries only the fields that
    /// are set; an empty string is still written.
    /// </summary>
    [JsonProperty(PropertyName = "instanceId",   NullValueHandling = NullValueHandling.Ignore)] 
    public string InstanceId { get; set; }
    [JsonProperty(PropertyName = "instanceName", NullValueHandling = NullValueHandling.Ignore)]
    public string InstanceName { get; set; }
    [JsonProperty(PropertyName = "integration",  NullValueHandling = NullValueHandling.Ignore)]
    public string Integration { get; set; }
    [JsonProperty(PropertyName = "number",       NullValueHandling = NullValueHandling.Ignore)]
    public string Number { get; set; }
    /// <summary>
    /// A bool can't be null, so Ignore has no effect here and qrcode is always written, false
    /// included.
    /// </summary>
    [JsonProperty(PropertyName = "qrcode",       NullValueHandling = NullValueHandling.Ignore)]
    public bool QrCode { get; set; }
    [JsonProperty(PropertyName = "state",        NullValueHandling = NullValueHandling.Ignore)]
    public string State { get; set; }
    [JsonProperty(PropertyName = "status",       NullValueHandling = NullValueHandling.Ignore)]
    public string Status { get; set; }
  }
}
