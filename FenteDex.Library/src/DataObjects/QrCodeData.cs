/*
 * Carries the inputs gathered for a QR code, all as text, including ValorNF and DiaEmissao, which
 * are not parsed as numbers or dates here.
 */
namespace FenteDex.Library.DataObjects
{
  public class QrCodeData
  {
    public string ChaveAcesso { get; set; }
    public string TpAmb { get; set; }
    public string IdCsc { get; set; }
    public string NumeroCsc { get; set; }
    public string DiaEmissao { get; set; }
    public string Url { get; set; }
    public string UrlChave { get; set; }
    public string ValorNF { get; set; }
  }
}
