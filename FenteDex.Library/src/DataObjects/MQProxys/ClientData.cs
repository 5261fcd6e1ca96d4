/*
 * Plain record of a client's identity and network details; PDVId is a nullable int, so it can be
 * left unset without a sentinel number.
 */
namespace FenteDex.Library.DataObjects.MQProxys
{
  public class ClientData
  {
    public int? PDVId { get; set; }
    public string Id { get; set; }
    public string HostName { get; set; }
    public string PrivateIP { get; set; }
    public string PublicIP { get; set; }
    public string SecurityString { get; set; }
    public string Tipo { get; set; }
  }
}
