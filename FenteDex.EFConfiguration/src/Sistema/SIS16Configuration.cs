/*
 * Maps ProgramaFidelidade to the sis16_programasfidadelidade table, leaves EmpresaCodigo out of
 * the model and links each row to a required Empresa through EmpresaId.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS16Configuration : EntityTypeConfiguration<ProgramaFidelidade>
    {
        public SIS16Configuration()
        {
            ToTable("sis16_programasfidadelidade");
            HasKey(x => x.Id);
            // EmpresaCodigo gets no column, so it is neither saved nor loaded and cannot be used
            // in LINQ to Entities queries.
            Ignore(x => x.EmpresaCodigo);
            Property(x => x.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).HasColumnName("sis16_id").IsRequired();
            Property(x => x.Desativado).HasColumnName("sis16_desativado").IsRequired();
            Property(x => x.CodigoValidacao).HasColumnName("sis16_codigovalidacao").IsRequired();
            Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsRequired();
            // Estabelecimento, Key and Secret are optional and may be null, while UrlWebService,
            // also capped at 200 characters, is required.
            Property(x => x.Estabelecimento).HasColumnName("sis16_estabelecimento").HasMaxLength(50).IsOptional();
            Property(x => x.Nome).HasColumnName("sis16_nome").HasMaxLength(60).IsRequired();
            Property(x => x.Key).HasColumnName("sis16_key").HasMaxLength(200).IsOptional();
            Property(x => x.ProgramaId).HasColumnName("sis16_programaid").IsRequired();
            Property(x => x.Secret).HasColumnName("sis16_secret").HasMaxLength(200).IsOptional();
            Property(x => x.UrlWebService).HasColumnName("sis16_urlwebservice").HasMaxLength(200).IsRequired();

            // Empresa has no back-collection, and with cascade delete off, an Empresa still
            // referenced here cannot be deleted until these rows are removed.
            HasRequired(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
        }
    }
}
