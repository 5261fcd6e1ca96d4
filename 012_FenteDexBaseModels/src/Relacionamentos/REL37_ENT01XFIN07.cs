namespace FenteDex.BaseModels.Relacionamentos
{
    using System;
    using FenteDex.BaseModels.Entidades;
    using FenteDex.BaseModels.Financeiro;
    using FenteDex.Library.BaseObjects;

    public partial class REL37_ENT01XFIN07 : EntityBase
    {
        /// <summary>
        /// Shared account link for one company with a limit and a balance.
        /// </summary>
        public Guid EmpresaId { get; set; }

        public int ContaId { get; set; }

        public DateTime DataCompartilhamento { get; set; }

        public decimal Limite { get; set; }

        public decimal Saldo { get; set; }

        public string TipoRateio { get; set; }
       
        public virtual Entidade Entidade { get; set; }

        public virtual ContaCorrente ContaCorrente { get; set; }

        /// <summary>
        /// Hides the base query with new. The columns have no aliases, so they do not map to these
        /// property names by name.
        /// </summary>
        public static new string GetSqlQuery()
        {
            return "SELECT " +
                "re.ent01_empresaid, " +
                "re.fin07_id, " +
                "re.rel37_datacompartilhamento, " +
                "re.rel37_valorlimite, " +
                "re.rel37_tiporateio, " +
                "re.rel37_valorsaldo " +
                "FROM dbo.rel37_ent01xfin07 re ";
        }
    }
}
