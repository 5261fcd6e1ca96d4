/*
 * Holds the parts of a key as separate strings, one property each; there is no logic, so any
 * splitting, padding or joining happens in calling code.
 */
namespace FenteDex.Library.DataObjects
{
  public class ChaveDFeData
  {
    public string Ano { get; set; }
    public string CodigoEmitente { get; set; }
    public string CodigoNF { get; set; }
    public string DV { get; set; }
    public string Mes { get; set; }
    public string Modelo { get; set; }
    public string NumeroNF { get; set; }
    public string Serie { get; set; }
    public string TipoEmissao { get; set; }
    public string UF { get; set; }
  }
}
