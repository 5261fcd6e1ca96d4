/*
 * Maps DFModeloParametro onto its table for the Entity Framework 6 code-first model, setting each
 * column's name, length limit and nullability. Each parameter belongs to one model and is removed
 * with it. A parameter may also point at another parameter of the same type, forming a
 * parent-child chain.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.DocumentosFiscais;

namespace FenteDex.EFConfiguration.DocumentosFiscais
{
    public class DFE15Configuration : EntityTypeConfiguration<DFModeloParametro>
    {
        public DFE15Configuration()
        {
            ToTable("dfe15_modelo-parametros");
            HasKey(x => new { x.Id});

            Property(x => x.Id).HasColumnName("dfe15_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            // The value comes from the owning model and is set by the application, so the database
            // does not generate it.
            Property(x => x.ModeloId).HasColumnName("dfe14_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.Campo).HasColumnName("dfe15_campo").HasMaxLength(40).IsRequired();
            Property(x => x.Tabela).HasColumnName("dfe15_tabela").HasMaxLength(40).IsRequired();
            Property(x => x.Formula).HasColumnName("dfe15_formula").HasMaxLength(4000).IsOptional();
            Property(x => x.ParametroId).HasColumnName("dfe15_parametroid").IsOptional();
            Property(x => x.Tipo).HasColumnName("dfe15_tipo").HasMaxLength(5).IsOptional();
            Property(x => x.Valor).HasColumnName("dfe15_valor").HasMaxLength(1000).IsOptional();
            Property(x => x.ValorTipo).HasColumnName("dfe15_valortipo").HasMaxLength(5).IsOptional();

            HasRequired(x => x.Modelo).WithMany(x => x.Parametros).HasForeignKey(x => x.ModeloId).WillCascadeOnDelete(true);
            // Self-reference: deleting a parameter does not cascade to the parameters that point
            // at it through ParametroId.
            HasMany(x => x.Parametros).WithOptional(x => x.Parametro).HasForeignKey(x => x.ParametroId).WillCascadeOnDelete(false);
            // A given Campo and Tabela pair may appear only once per model, and the database
            // rejects a duplicate insert.
            HasIndex(x => new { x.ModeloId, x.Campo, x.Tabela }).IsUnique();
        }
    }
}
