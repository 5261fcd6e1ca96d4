/*
 * Maps the document entity onto the ent02_documentos table with the Entity Framework 6 fluent API.
 * The constructor sets the table, the key, column names, lengths and nullability, and then the
 * four foreign-key relations. These rules take effect when an instance is added to a model
 * builder's configurations.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Entidades;


namespace FenteDex.EFConfiguration.Entidades
{
    public class ENT02Configuration : EntityTypeConfiguration<EntidadeDocumento>
    {
        public ENT02Configuration()
        {
            ToTable("ent02_documentos");
            HasKey(x => x.Id);
            // EstadoSigla has no column, so Entity Framework never reads or writes it, and any
            // value it holds comes from code rather than from the table.
            Ignore(x => x.EstadoSigla);

            // Identity means the database assigns Id on insert and EF reads it back after
            // SaveChanges, so a value set before adding the row is not stored.
            Property(x => x.Id).HasColumnName("ent02_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.Categoria).HasColumnName("ent02_categoria").HasMaxLength(10).IsOptional();
            // Foreign-key columns take the referenced tables' id names (aux02_id, ent01_id,
            // aux01_id, tip02_id) instead of the ent02_ prefix.
            Property(x => x.CidadeId).HasColumnName("aux02_id").IsOptional();
            Property(x => x.Emissao).HasColumnName("ent02_emissao").IsOptional();
            Property(x => x.EntidadeId).HasColumnName("ent01_id").IsRequired();
            Property(x => x.EstadoId).HasColumnName("aux01_id").IsOptional();
            Property(x => x.Numero).HasColumnName("ent02_numero").HasMaxLength(40).IsRequired();
            Property(x => x.Info).HasColumnName("ent02_info").HasMaxLength(15).IsOptional();
            Property(x => x.OrgaoExpedidor).HasColumnName("ent02_orgaoexpedidor").HasMaxLength(20).IsOptional();
            Property(x => x.Serie).HasColumnName("ent02_serie").HasMaxLength(20).IsOptional();
            // A max length on TipoId means the document-type key is string-typed and at most five
            // long.
            Property(x => x.TipoId).HasColumnName("tip02_id").HasMaxLength(5).IsRequired();
            Property(x => x.Vencimento).HasColumnName("ent02_vencimento").IsOptional();

            
            // Cascade is off for all four relations, so deleting a city, state, entity or type
            // that documents still reference is refused by the database until those documents are
            // removed or repointed.
            HasOptional(x => x.Cidade).WithMany().HasForeignKey(x => x.CidadeId).WillCascadeOnDelete(false);
            HasRequired(x => x.Entidade).WithMany(z => z.Documentos).HasForeignKey(x => x.EntidadeId).WillCascadeOnDelete(false);
            HasOptional(x => x.Estado).WithMany().HasForeignKey(x => x.EstadoId).WillCascadeOnDelete(false); 
            // Only the entity and the document type expose their documents collections; the other
            // relations are one-way, so navigating from a city or state back to documents needs a query.
            HasRequired(x => x.Tipo).WithMany(z => z.Documentos).HasForeignKey(x => x.TipoId).WillCascadeOnDelete(false);
        }
    }
}
