/*
 * Maps the Banco entity to table aux09_bancos, keyed by a required Id of at most 3 characters and
 * carrying a required name.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;

namespace FenteDex.EFConfiguration.Auxiliares
{
    public class AUX09Configuration : EntityTypeConfiguration<Banco>
    {
        public AUX09Configuration()
        {
            ToTable("aux09_bancos");
            HasKey(x => x.Id);
            Property(x => x.Id).HasColumnName("aux09_id").IsRequired().HasMaxLength(3);
            Property(x => x.Nome).HasColumnName("aux09_nome").IsRequired().HasMaxLength(120);
            // The three Pix URL columns are nullable, so a bank row can exist without any URL, and
            // each URL is capped at 400 characters.
            Property(x => x.UrlPix_OAuth).HasColumnName("aux09_urlpix_oauth").IsOptional().HasMaxLength(400);
            Property(x => x.UrlPixRecebimento).HasColumnName("aux09_urlpix_recebimento").IsOptional().HasMaxLength(400);
            Property(x => x.UrlPixRecebimentoSandBox).HasColumnName("aux09_urlpixrecebimentosandbox").IsOptional().HasMaxLength(400);
        }
    }

}
