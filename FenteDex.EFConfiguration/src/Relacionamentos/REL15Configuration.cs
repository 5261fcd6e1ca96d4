/*
 * Maps the join between Grupo and PDVParametro onto rel15_cad06xprd03, with one row per pair and
 * collections on both sides (PDVParametros and GruposProdutos).
 */
using FenteDex.BaseModels.Relacionamentos;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL15Configuration : EntityTypeConfiguration<REL15_CAD06XPRD03>
    {
        public REL15Configuration()
        {
            ToTable("rel15_cad06xprd03");
            HasKey(x => new { x.GrupoId, x.PDVParametroId });

            Property(x => x.GrupoId)
                .HasColumnName("prd03_id")
                .IsRequired();

            Property(x => x.PDVParametroId)
                .HasColumnName("cad06_id")
                .IsRequired();

            HasRequired(x => x.Grupo)
                .WithMany(x => x.PDVParametros)
                .HasForeignKey(x => x.GrupoId)
                .WillCascadeOnDelete(false); // "NO ACTION"

            // Neither side cascades, so a Grupo or PDVParametro cannot be deleted while a join row
            // here still points to it. Remove the join rows first.
            HasRequired(x => x.PDVParametro)
                .WithMany(x => x.GruposProdutos)
                .HasForeignKey(x => x.PDVParametroId)
                .WillCascadeOnDelete(false); // "NO ACTION"
        }
    }
}
