/*
 * A customer's financial summary: monetary totals for invoices, boletos, cheques by status,
 * requisitions and vouchers, each paired with a Qtd count, along with the limit, credit, balance
 * and blocked state.
 */
using System;

namespace FenteDex.BaseModels.Entidades.Proxy
{
  public class ClienteDadosFinanceiros
  {
    /// <summary>
    /// Id is nullable, so a summary can exist with no customer key.
    /// </summary>
    public Guid? Id { get; set; }
    public bool Bloqueado { get; set; }
    public decimal BoletosEmAberto { get; set; }
    public decimal ChequesCompensados { get; set; }
    public decimal ChequesDevolvidos { get; set; }
    public decimal ChequesDevolvidosPagos { get; set; }
    public decimal ChequesEmAberto { get; set; }
    public decimal FaturasEmAberto { get; set; }
    public string Codigo { get; set; }
    public int ContaId { get; set; }
    public string CpfCnpj { get; set; }
    public decimal Credito { get; set; }
    public DateTime? DataUltimoMovimento { get; set; }
    public decimal Limite { get; set; }
    public string Nome { get; set; }
    /// <summary>
    /// The Qtd counts are decimals like the amounts they pair with, so nothing restricts them to
    /// whole numbers.
    /// </summary>
    public decimal QtdBoletosEmAberto { get; set; }
    public decimal QtdChequesCompensados { get; set; }
    public decimal QtdChequesDevolvidos { get; set; }
    public decimal QtdChequesDevolvidesPagos { get; set; }
    public decimal QtdChequesEmAberto { get; set; }
    public decimal QtdFaturasEmAberto { get; set; }
    public decimal QtdRequisicoes { get; set; }
    public decimal QtdValesCliente { get; set; }
    public decimal QtdValesFrete { get; set; }
    public decimal Requisicoes { get; set; }
    public decimal Saldo { get; set; }
    public decimal ValesCliente { get; set; }
    public decimal ValesFrete { get; set; }
  }
}
