/*
 * Maps the text-send reply: a key identifying the message, the sent content, a numeric timestamp
 * and a status. WebhookPayload and WebhookStatusData describe a separate incoming event body that
 * carries a state.
 */
using Newtonsoft.Json;
using System;

namespace FenteDex.Library.EvolutionAPI.POCO
{
  public class SendTextResponse
  {
    [JsonProperty("instanceId")]
    public string InstanceId { get; set; }
    [JsonProperty("key")]
    public MessageKey Key { get; set; }
    [JsonProperty("message")]
    public MessageContent Message { get; set; }
    [JsonProperty("messageTimestamp")]
    public long MessageTimestamp { get; set; }
    [JsonProperty("messageType")]
    public string MessageType { get; set; }
    [JsonProperty("pushName")]
    public string PushName { get; set; }
    [JsonProperty("source")]
    public string Source { get; set; }
    [JsonProperty("status")]
    public string Status { get; set; }
  }
  /// <summary>
  /// Identifies the message by Id and RemoteJid, with FromMe telling which side sent it.
  /// </summary>
  public class MessageKey
  {
    [JsonProperty("fromMe")]
    public bool FromMe { get; set; }
    [JsonProperty("id")]
    public string Id { get; set; }
    [JsonProperty("remoteJid")]
    public string RemoteJid { get; set; }
  }

  /// <summary>
  /// Only the conversation text is mapped; Newtonsoft ignores other message keys when reading.
  /// </summary>
  public class MessageContent
  {
    [JsonProperty("conversation")]
    public string Conversation { get; set; }
  }

  /// <summary>
  /// Timestamp is a DateTime, so the event's timestamp must be a value Newtonsoft can convert to a
  /// date.
  /// </summary>
  public class WebhookPayload
  {
    [JsonProperty("event")]
    public string Event { get; set; }
    [JsonProperty("instance")]
    public string Instance { get; set; }
    [JsonProperty("data")]
    public WebhookStatusData Data { get; set; }
    [JsonProperty("timestamp")]
    public DateTime Timestamp { get; set; }
  }

  /// <summary>
  /// Only state is mapped; other keys under data are dropped.
  /// </summary>
  public class WebhookStatusData
  {
    [JsonProperty("state")]
    public string State { get; set; }
  }
}
