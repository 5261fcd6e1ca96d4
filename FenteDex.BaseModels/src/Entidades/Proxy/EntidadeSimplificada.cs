/*
 * A flattened entity with a Guid Id and its address parts, contact details, CRT and certificate
 * fields all as strings, not derived from any base class.
 */
using System;

namespace FenteDex.BaseModels.Entidades.Proxy
{
  public class EntidadeSimplificada
  {
    public Guid Id { get; set; }
    public string Bairro { get; set; }
    public string Cidade { get; set; }
    public string Codigo { get; set; }
    public string Complemento { get; set; }
    public string CEP { get; set; }
    public string CRT { get; set; }
    public string Email { get; set; }
    public string Logradouro { get; set; }
    public string Nome { get; set; }
    public string NomeFantasia { get; set; }
    public string Numero { get; set; }
    public string CertificadoDigital { get; set; }
    public string CertificadoDigitalSenha { get; set; }
    public string Telefone { get; set; }
    public string UF { get; set; }
  }
}
