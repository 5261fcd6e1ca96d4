/*
 * Maps the create-instance reply: a hash, the Instance block and a QrCode block, each bound to its
 * JSON name.
 */
using Newtonsoft.Json;

namespace FenteDex.Library.EvolutionAPI.POCO
{
  public class CreateResponse
  {
    [JsonProperty("hash")]
    public string Hash { get; set; }

    [JsonProperty("instance")]
    public Instance Instance { get; set; }

    [JsonProperty("qrcode")]
    public QrCode QrCode { get; set; }
  }

  /// <summary>
  /// Holds the QR data from the reply; Count is an int, so a missing count reads as 0.
  /// </summary>
  public class QrCode
  {
    [JsonProperty("base64")]
    public string Base64 { get; set; }

    [JsonProperty("code")]
    public string Code { get; set; }

    [JsonProperty("count")]
    public int Count { get; set; }

    [JsonProperty("pairingCode")]
    public string PairingCode { get; set; }
  }
}
