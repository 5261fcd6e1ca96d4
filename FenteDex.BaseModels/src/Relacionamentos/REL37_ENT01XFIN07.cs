/*
 * Carries one row that ties a company, by EmpresaId, to a current account, by ContaId, with a
 * sharing date, limit, balance and split type, plus navigation properties for both ends. The
 * static query has no joins and no WHERE clause, so it returns every row of the table and selects
 * nothing for Entidade or ContaCorrente.
 */
namespace FenteDex.BaseModels.Relacionamentos
{
    using System;
    using FenteDex.BaseModels.Entidades;
    using FenteDex.BaseModels.Financeiro;
    using FenteDex.Library.BaseObjects;

    public partial class REL37_ENT01XFIN07 : EntityBase
    {
        public Guid EmpresaId { get; set; }

        public int ContaId { get; set; }

        public DateTime DataCompartilhamento { get; set; }

        public decimal Limite { get; set; }

        public decimal Saldo { get; set; }

        public string TipoRateio { get; set; }
       
        public virtual Entidade Entidade { get; set; }

        public virtual ContaCorrente ContaCorrente { get; set; }

        /// <summary>
        /// Hides the base query with new. The columns are aliased to these property names so they
        /// map by name.
        /// </summary>
        public static new string GetSqlQuery()
        {
            // The string ends with a space after the table alias, so any text a caller appends
            // stays a separate SQL token.
            return "SELECT " +
                "re.ent01_empresaid AS EmpresaId, " +
                "re.fin07_id AS ContaId, " +
                "re.rel37_datacompartilhamento AS DataCompartilhamento, " +
                "re.rel37_valorlimite AS Limite, " +
                "re.rel37_tiporateio AS TipoRateio, " +
                "re.rel37_valorsaldo AS Saldo " +
                "FROM dbo.rel37_ent01xfin07 re ";
        }
    }
}
