/*
 * Maps the ConciliadoraCartao entity onto the sis14_conciliadorascartao table using Entity
 * Framework 6 fluent configuration. It sets the column names, the string lengths and which fields
 * may hold null; Nome and UrlWebService are required.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS14Configuration : EntityTypeConfiguration<ConciliadoraCartao>
    {
        public SIS14Configuration()
        {
            ToTable("sis14_conciliadorascartao");

            HasKey(x => new { x.Id });

            // CartoesVinculados gets no column, so it is neither loaded from nor saved to this
            // table.
            Ignore(x => x.CartoesVinculados);

            // With generation set to None the database assigns no key, so each new row needs its
            // Id set before saving.
            Property(x => x.Id)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnName("sis14_id")
                .IsRequired();

            Property(x => x.ChaveAcessoRefoId)
                .HasColumnName("sis14_chaveacessorefoid")
                .HasMaxLength(200)
                .IsOptional();

            Property(x => x.ChaveSecretaAPIKey)
                .HasColumnName("sis14_chavesecretaapikey")
                .HasMaxLength(200)
                .IsOptional();

            Property(x => x.Desativado)
                .HasColumnName("sis14_desativado")
                .IsRequired();

            Property(x => x.Nome)
                .HasColumnName("sis14_nome")
                .HasMaxLength(60)
                .IsRequired();

            Property(x => x.UrlWebService)
                .HasColumnName("sis14_urlwebservice")
                .HasMaxLength(200)
                .IsRequired();
        }
    }
}
