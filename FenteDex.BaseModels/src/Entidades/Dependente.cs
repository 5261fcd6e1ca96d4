/*
 * Models a dependent linked to an Entidade, which holds either person data or vehicle data, and
 * builds the SELECT that loads it from ent05_dependentes with a readable Descricao computed in
 * SQL.
 */
using System;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades
{
  public class Dependente : EntityBase
  {
    /// <summary>
    /// Of Descricao, Identificacao, MatriculaView and TipoNome, GetSqlQuery fills only Descricao,
    /// so the other three keep their defaults when loaded that way.
    /// </summary>
    public string Descricao { get; set; }
    public string Identificacao { get; set; }
    public string MatriculaView { get; set; }
    public string TipoNome { get; set; }
    public Guid Id { get; set; }
    public string CartaoIdentfId { get; set; }
    public string CpfCnpj { get; set; }
    public Guid EntidadeId { get; set; }
    public string IE { get; set; }
    public string Matricula { get; set; }
    public string Nome { get; set; }
    public string Tipo { get; set; }
    public decimal ValorLimite { get; set; }
    public string VeiculoCor { get; set; }
    public string VeiculoMarca { get; set; }
    public string VeiculoModelo { get; set; }
    public string VeiculoPlaca { get; set; }
    public virtual CartaoIdentFid CartaoIdent { get; set; }
    public virtual Entidade Entidade { get; set; }
    
    /// <summary>
    /// Returns the query ending at its FROM clause with a trailing space and no filter, so the
    /// caller appends any WHERE.
    /// </summary>
    public static string GetSqlQuery()
    {
      var query = "SELECT dp.ent05_id Id ";
      query += ",dp.ent05_cpfcnpj CpfCnpj ";
      // When Tipo is 'V' the text lists plate, model, make and colour; otherwise it lists the
      // masked CPF/CNPJ, IE and name. Each null part becomes 'N/A' and the whole text is
      // upper-cased, so a vehicle with only a plate gives 'PLACA: X, VEICULO: N/A, MARCA: N/A,
      // COR: N/A'.
      query += ",UPPER(IIF(dp.ent05_tipo = 'V', 'Placa: ' + ISNULL(dp.ent05_veiculoplaca, 'N/A') + ', Veiculo: ' + ISNULL(dp.ent05_veiculomodelo, 'N/A') + ', Marca: ' + ISNULL(dp.ent05_veiculomarca, 'N/A') + ', Cor: ' + ISNULL(dp.ent05_veiculocor, 'N/A'),'CPF/CNPJ: ' + ISNULL(dbo.FN_MaskCpfCnpj(dp.ent05_cpfcnpj), 'N/A') + ', IE: ' + ISNULL(dp.ent05_ie,'N/A') + ', Nome: ' + ISNULL(dp.ent05_nome, 'N/A') )) Descricao ";
      query += ",dp.ent01_id EntidadeId ";
      query += ",dp.ent05_ie IE ";
      query += ",dp.ent05_matricula Matricula ";
      query += ",dp.cmb03_id CartaoIdentfId ";
      query += ",dp.ent05_nome Nome ";
      query += ",dp.ent05_tipo Tipo ";
      query += ",dp.ent05_valorlimite ValorLimite ";
      query += ",dp.ent05_veiculocor VeiculoCor ";
      query += ",dp.ent05_veiculomarca VeiculoMarca ";
      query += ",dp.ent05_veiculomodelo VeiculoModelo ";
      query += ",dp.ent05_veiculoplaca VeiculoPlaca ";
      query += "FROM ent05_dependentes dp ";
      return query;
    }
  }
}
