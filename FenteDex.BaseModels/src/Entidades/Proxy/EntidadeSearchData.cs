/*
 * The data returned for an entity lookup: identity and blocked state, customer and vehicle rules,
 * fiscal model defaults, interest settings, current balance, and the entity's addresses, phones
 * and dependents.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Cadastros;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades.Proxy
{
  public class EntidadeSearchData : EntityProxyBase
  {
    public Guid? Id { get; set; }
    public bool Bloqueado { get; set; }
    public string CartaoId { get; set; }
    public bool ClienteEspecial { get; set; }
    public bool ClienteEspecialNaoUsoADVenda { get; set; }
    public string Codigo { get; set; }
    public int? ContaCorrenteId { get; set; }
    /// <summary>
    /// The four list properties start as empty lists, so a new instance can be iterated without a
    /// null check.
    /// </summary>
    public List<Dependente> Dependentes { get; set; } = new List<Dependente>();
    public string Email { get; set; }
    public int EnderecoId { get; set; }
    public bool ExigirNotificacaoVendaNoEmail { get; set; }
    public bool ForcarIdentificacaoVeiculoVendas { get; set; }
    public bool FornecerDadosVendaNominalNoPDV { get; set; }
    public string InscricaoEstadual { get; set; }
    public string InscricaoMunicipal { get; set; }
    public decimal JurosTaxa { get; set; }
    public string Matricula { get; set; }
    public string ModeloDFePadrao { get; set; }
    public string Nome { get; set; }
    public bool OperadorCaixa { get; set; }
    public bool PermitirAlterarModeloDFeNaVenda { get; set; }
    public string Telefone { get; set; }
    public string TipoEntidadeVenda { get; set; }
    public List<Endereco> Enderecos { get; set; } = new List<Endereco>();
    public List<Telefone> Telefones { get; set; } = new List<Telefone>();
    /// <summary>
    /// Veiculos uses the Dependente type, the same as Dependentes.
    /// </summary>
    public List<Dependente> Veiculos { get; set; } = new List<Dependente>();
    public bool RecolheIrrf { get; set; }
    public decimal SaldoAtual { get; set; }
    public bool UtilizaJurosComposto { get; set; }
    public bool Vendedor { get; set; }
    /// <summary>
    /// Endereco is a single address that sits beside the Enderecos list and EnderecoId, and nothing
    /// here keeps the three consistent with each other.
    /// </summary>
    public Endereco Endereco { get; set; }
  }
}
