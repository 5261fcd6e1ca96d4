/*
 * Holds a proxy Uri with a user name and password.
 */
namespace FenteDex.Library.DataObjects
{
  public class ProxyData
  {
    public string Uri { get; set; }
    public string UserName { get; set; }
    public string UserPwd { get; set; }
  }
}
