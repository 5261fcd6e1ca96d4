/*
 * Stores a reference given by an Entidade, with name, two phones, bank agency, account and check
 * digit, an optional Banco link and a note.
 */
using System;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades
{
  public class Referencia : EntityBase
  {
    public string Identificacao { get; set; }
    public string TipoNome { get; set; }

    public Guid Id { get; set; }
    public string Agencia { get; set; }
    public string BancoId { get; set; }
    public string ContaCorrente { get; set; }
    public string ContaCorrenteDV { get; set; }
    public Guid EntidadeId { get; set; }
    public string Nome { get; set; }
    public string Telefone1 { get; set; }
    public string Telefone2 { get; set; }
    /// <summary>
    /// Tipo is a plain int, and nothing here checks its range.
    /// </summary>
    public int Tipo { get; set; }
    public string Observacao { get; set; }

    public virtual Banco Banco { get; set; }
    public virtual Entidade Entidade { get; set; }
  }
}
