/*
 * Holds a client id, secret and scope as plain strings.
 */
namespace FenteDex.Library.DataObjects.Security
{
  public class ClientCredentials
  {
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
    public string Scope { get; set; }
  }
}
