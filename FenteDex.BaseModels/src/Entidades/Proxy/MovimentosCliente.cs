/*
 * One customer movement row. Apart from the long Id, every field is nullable or a string, so any
 * column can come back empty, including Valor and DiasAtraso.
 */
using System;

namespace FenteDex.BaseModels.Entidades.Proxy
{
  public class MovimentosCliente
  {
    public long Id { get; set; }
    public string Agencia { get; set; }
    public int? Banco { get; set; }
    public string Conta { get; set; }
    public int? Codigo { get; set; }
    public string CodigoVenda { get; set; }
    public int? DiasAtraso { get; set; }
    public DateTime? DataMovimento { get; set; }
    public DateTime? DataVencimento { get; set; }
    public string Numero { get; set; }
    public string Turno { get; set; }
    public decimal? Valor { get; set; }
  }
}
