/*
 * Pairs an Id with a Connectionid string; plain data, no behavior.
 */
namespace FenteDex.Library.DataObjects
{
  public class MqClientData
  {
    public string Id { get; set; }
    public string Connectionid { get; set; }
  }
}
