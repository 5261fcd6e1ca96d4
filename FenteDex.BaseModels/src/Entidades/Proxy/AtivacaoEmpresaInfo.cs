/*
 * Activation data for one company: whether it is activated, whether it is a holding and which
 * holding it belongs to, plus lists of emails, addresses and phones, none of which is created by
 * default.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Cadastros;

namespace FenteDex.BaseModels.Entidades.Proxy
{
  public class AtivacaoEmpresaInfo
  {
    public Guid Id { get; set; }
    public bool Ativado { get; set; }
    public string Codigo { get; set; }
    public List<Email> Emails { get; set; }
    public List<Endereco> Enderecos { get; set; }
    public bool Holding { get; set; }
    public Guid HoldingId { get; set; }
    public string HoldingNome { get; set; }
    public string Nome { get; set; }
    public string NomeFantasia { get; set; }
    public int RamoAtividadeId { get; set; }
    public List<Telefone> Telefones { get; set; }
  }
}
