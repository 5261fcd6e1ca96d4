/*
 * Holds personal details for one Entidade: birth date, parents, spouse, schooling, profession and
 * residence. The Entidade navigation links back, and the class has no foreign-key property of its
 * own.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades
{
  public class DadoPessoaFisica : EntityBase
  {
    public Guid Id { get; set; }
    public string ConjugeCPF { get; set; }
    public DateTime? ConjugeNascimento { get; set; }
    public string ConjugeNome { get; set; }
    public DateTime? DataNascimento { get; set; }
    public int EstadoCivil { get; set; }
    public string Genero { get; set; }
    public string GrauInstrucao { get; set; }
    public string Mae { get; set; }
    public string Nacionalidade { get; set; }
    public string Naturalidade { get; set; }
    public string NomeApelido { get; set; }
    public string Pai { get; set; }
    public string Profissao { get; set; }
    /// <summary>
    /// ResidenciaTipo, ResidenciaTipoTempo and ResidenciaTempo are plain ints, and nothing here
    /// checks their range.
    /// </summary>
    public int ResidenciaTipo { get; set; }
    public int ResidenciaTipoTempo { get; set; }
    public int ResidenciaTempo { get; set; }
    public virtual Entidade Entidade { get; set; }
  }
}
