/*
 * Maps the Anexo entity to sis20_anexos. The content is stored as raw bytes, together with a name,
 * a type, a timestamp and an Origem/OrigemId pair of strings, all of them required.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS20Configuration : EntityTypeConfiguration<Anexo>
    {
        public SIS20Configuration()
        {
            ToTable("sis20_anexos");

            HasKey(x => new { x.Id });

            // Conteudo is not mapped; only ConteudoBytes reaches the database, so that property
            // must be filled before saving.
            Ignore(x => x.Conteudo);

            // With Identity the database generates Id on insert, and EF reads it back after
            // SaveChanges.
            Property(x => x.Id)
                .HasColumnName("sis20_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            Property(x => x.ConteudoBytes)
                .HasColumnName("sis20_conteudo")
                .HasColumnType("varbinary(max)")
                .IsRequired();

            // datetime2 accepts any DateTime value, including DateTime.MinValue, which the older
            // datetime type rejects as out of range.
            Property(x => x.DataHora)
                .HasColumnName("sis20_datahora")
                .HasColumnType("datetime2")
                .IsRequired();

            Property(x => x.Nome)
                .HasColumnName("sis20_nome")
                .HasMaxLength(100)
                .IsRequired();

            Property(x => x.Origem)
                .HasColumnName("sis20_origem")
                .HasMaxLength(7)
                .IsRequired();

            Property(x => x.OrigemId)
                .HasColumnName("sis20_origemid")
                .HasMaxLength(36)
                .IsRequired();

            Property(x => x.Tipo)
                .HasColumnName("sis20_tipo")
                .HasMaxLength(30)
                .IsRequired();
        }
    }
}
