/*
 * Input for both send methods: SendPlainText reads Number and Message, and SendMedia also reads
 * File, MediaType and MimeType, using Message as the file name.
 */
using FenteDex.Library.DataObjects.MQProxys;
using FenteDex.Library.EvolutionAPI.Enums;

namespace FenteDex.Library.EvolutionAPI.POCO
{
  public class SendRequest
  {
    public string File { get; set; }
    public string EmpresaId { get; set; }
    public string HoldingId { get; set; }
    public string MediaType { get; set; }
    public string MimeType { get; set; }
    public string Message { get; set; }
    public string Number { get; set; }
    public TiposAnexoEnum? TipoAnexo { get; set; }
    public string UsuarioId { get; set; }
  }
}
