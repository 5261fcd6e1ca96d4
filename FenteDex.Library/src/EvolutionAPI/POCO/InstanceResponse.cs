/*
 * Maps one element of the fetch-instances array: identity, connection and disconnection details,
 * profile data, a Count block and a Setting block. Several fields are typed as string, so they
 * expect a JSON string or null; an object there would make deserialization throw, which
 * EvolutionAPI catches.
 */
using Newtonsoft.Json;
using System;

namespace FenteDex.Library.EvolutionAPI.POCO
{
  public class InstanceResponse
  {
    [JsonProperty("businessId")]
    public string BusinessId { get; set; }

    /// <summary>
    /// When reading, Newtonsoft falls back to a case-insensitive name match, so this capitalized
    /// name also binds a lowercase key; the same holds for Nats, Proxy, Rabbitmq, Setting, Sqs and
    /// Websocket.
    /// </summary>
    [JsonProperty("Chatwoot")]
    public string Chatwoot { get; set; }

    [JsonProperty("clientName")]
    public string ClientName { get; set; }

    [JsonProperty("connectionStatus")]
    public string ConnectionStatus { get; set; }

    /// <summary>
    /// The JSON key carries a leading underscore; it is bound here to Count.
    /// </summary>
    [JsonProperty("_count")]
    public Count Count { get; set; }

    /// <summary>
    /// Non-nullable DateTime: a missing key leaves DateTime.MinValue, while a JSON null makes the
    /// read fail.
    /// </summary>
    [JsonProperty("createdAt")]
    public DateTime CreatedAt { get; set; }

    /// <summary>
    /// Kept as text; no date parsing is done on it here.
    /// </summary>
    [JsonProperty("disconnectionAt")]
    public string DisconnectionAt { get; set; }

    [JsonProperty("disconnectionObject")]
    public string DisconnectionObject { get; set; }

    [JsonProperty("disconnectionReasonCode")]
    public string DisconnectionReasonCode { get; set; }

    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("integration")]
    public string Integration { get; set; }

    /// <summary>
    /// GetInstanceStatus matches this against the requested name to pick the element from the
    /// array.
    /// </summary>
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("Nats")]
    public string Nats { get; set; }

    [JsonProperty("number")]
    public string Number { get; set; }

    [JsonProperty("ownerJid")]
    public string OwnerJid { get; set; }

    [JsonProperty("profileName")]
    public string ProfileName { get; set; }

    [JsonProperty("profilePicUrl")]
    public string ProfilePicUrl { get; set; }

    [JsonProperty("Proxy")]
    public string Proxy { get; set; }

    [JsonProperty("Rabbitmq")]
    public string Rabbitmq { get; set; }

    [JsonProperty("Setting")]
    public Setting Setting { get; set; }

    [JsonProperty("Sqs")]
    public string Sqs { get; set; }

    [JsonProperty("token")]
    public string Token { get; set; }

    /// <summary>
    /// Same rule as CreatedAt: a missing key gives DateTime.MinValue, and null fails the read.
    /// </summary>
    [JsonProperty("updatedAt")]
    public DateTime UpdatedAt { get; set; }

    [JsonProperty("Websocket")]
    public string Websocket { get; set; }
  }

  /// <summary>
  /// Per-instance totals read from "_count"; a missing key leaves its total at 0.
  /// </summary>
  public class Count
  {
    [JsonProperty("Chat")]
    public int Chat { get; set; }

    [JsonProperty("Contact")]
    public int Contact { get; set; }

    [JsonProperty("Message")]
    public int Message { get; set; }
  }

  /// <summary>
  /// Per-instance settings block; its bool flags read as false when the key is absent.
  /// </summary>
  public class Setting
  {
    [JsonProperty("alwaysOnline")]
    public bool AlwaysOnline { get; set; }

    [JsonProperty("createdAt")]
    public DateTime CreatedAt { get; set; }

    [JsonProperty("groupsIgnore")]
    public bool GroupsIgnore { get; set; }

    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("instanceId")]
    public string InstanceId { get; set; }

    [JsonProperty("msgCall")]
    public string MsgCall { get; set; }

    [JsonProperty("readMessages")]
    public bool ReadMessages { get; set; }

    [JsonProperty("readStatus")]
    public bool ReadStatus { get; set; }

    [JsonProperty("rejectCall")]
    public bool RejectCall { get; set; }

    [JsonProperty("syncFullHistory")]
    public bool SyncFullHistory { get; set; }

    [JsonProperty("updatedAt")]
    public DateTime UpdatedAt { get; set; }

    [JsonProperty("wavoipToken")]
    public string WavoipToken { get; set; }
  }
}
