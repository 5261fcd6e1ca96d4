/*
 * Maps the Etiqueta entity to the sis09_etiquetas table through Entity Framework's fluent model.
 * It names each column, marks which must be non-null and sets text sizes, then ties the entity to
 * an optional Empresa by EmpresaId.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS09Configuration : EntityTypeConfiguration<Etiqueta>
    {
        public SIS09Configuration()
        {
            ToTable("sis09_etiquetas");
            HasKey(x => x.Id);
            Property(x => x.Id).HasColumnName("sis09_id").IsRequired();
            // Conteudo and FonteSql are both declared varchar(max), a non-Unicode type with no
            // length cap, unlike the length-limited text columns below.
            Property(x => x.Conteudo).HasColumnName("sis09_conteudo").HasColumnType("varchar(max)").IsRequired();
            Property(x => x.Descricao).HasColumnName("sis09_descricao").HasMaxLength(45).IsRequired();
            Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsOptional().HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(x => x.FonteSql).HasColumnName("sis09_fontesql").HasColumnType("varchar(max)").IsRequired();
            Property(x => x.Segmento).HasColumnName("sis09_segmento").HasMaxLength(3).IsRequired();
            Property(x => x.Tipo).HasColumnName("sis09_tipo").HasMaxLength(5).IsRequired();

            // A null EmpresaId leaves the row without a company, and deleting a referenced Empresa
            // does not cascade to these rows.
            HasOptional(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
        }
    }
}
