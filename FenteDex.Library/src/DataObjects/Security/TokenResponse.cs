/*
 * Holds a token, its Type and ExpireIn as an absolute DateTime.
 */
using System;

namespace FenteDex.Library.DataObjects.Security
{
  public class TokenResponse
  {
    public string Token { get; set; }
    public string Type { get; set; }
    public DateTime ExpireIn { get; set; }
  }
}
