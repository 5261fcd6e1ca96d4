/*
 * Holds employee data for an Entidade: admission and dismissal dates, working hours, salary and
 * commission, cash-operator and seller flags. It has optional links to Departamento and Usuario
 * and a required Cargo.
 */
using System;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades
{
  public class Funcionario : EntityBase
  {
    public Guid Id { get; set; }
    public bool AlimentarValoresInformados { get; set; }
    /// <summary>
    /// CargoId is non-nullable, while DepartamentoId, CofreId, EmpresaId and UsuarioId are
    /// optional, so Cargo is the only reference that must be set.
    /// </summary>
    public int CargoId { get; set; }
    public int? CofreId { get; set; }
    public decimal Comissao { get; set; }
    public DateTime DataAdmissao { get; set; }
    public DateTime DataCadastro { get; set; }
    public DateTime? DataUltimaVenda { get; set; }
    public DateTime? DataDemissao { get; set; }
    public int? DepartamentoId { get; set; }
    public Guid? EmpresaId { get; set; }
    /// <summary>
    /// HorarioInicio and HorarioFim are times of day held as TimeSpan, and nothing here checks that
    /// the start comes before the end.
    /// </summary>
    public TimeSpan HorarioInicio { get; set; }
    public TimeSpan HorarioFim { get; set; }
    public string NumeroPonto { get; set; }
    public string NumeroRegistro { get; set; }
    public bool OperadorCaixa { get; set; }
    public bool OperadorCaixaTesouraria { get; set; }
    public bool PossuiUsuario { get; set; }
    public decimal Salario { get; set; }
    public string Senha { get; set; }
    public string SenhaHash { get; set; }
    public Guid? UsuarioId { get; set; }
    public bool Vendedor { get; set; }
    public virtual Cargo Cargo { get; set; }
    public virtual Departamento Departamento { get; set; }
    public virtual Entidade Entidade { get; set; }
    public virtual Usuario Usuario { get; set; }
  }
}
