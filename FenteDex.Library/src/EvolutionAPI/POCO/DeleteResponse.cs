/*
 * Reply shape used by both the delete and logout calls: an error flag, a status string and a
 * nested message.
 */
using Newtonsoft.Json;

namespace FenteDex.Library.EvolutionAPI.POCO
{
  public class DeleteResponse
  {
    [JsonProperty("error")]
    public bool Error { get; set; }

    [JsonProperty("response")]
    public Response Response { get; set; }

    [JsonProperty("status")]
    public string Status { get; set; }
  }

  /// <summary>
  /// Holds only the message text of a reply.
  /// </summary>
  public class Response
  {
    [JsonProperty("message")]
    public string Message { get; set; }
  }
}
