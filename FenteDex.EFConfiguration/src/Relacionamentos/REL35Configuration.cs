/*
 * Maps REL35_FIN08XSIS06, a link table that joins cards to transactions through a two-column key,
 * to rel35_fin08xsis06.
 */
namespace FenteDex.EFConfiguration.Relacionamentos
{
    using BaseModels.Relacionamentos;

    public class REL35Configuration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<REL35_FIN08XSIS06>
    {
        public REL35Configuration()
        {
            ToTable("rel35_fin08xsis06");
            HasKey(x => new { x.CartaoId, x.TransacaoId });
            Property(x => x.CartaoId).HasColumnName("fin08_id").IsRequired();
            // TransacaoId is a text key of at most seven characters.
            Property(x => x.TransacaoId).HasColumnName("sis06_id").HasMaxLength(7).IsRequired();
            // Neither side cascades on delete, so a card or transaction that is still linked here
            // must have its rows removed first.
            HasRequired(x => x.Cartao).WithMany(x => x.CartoesTransacoes).HasForeignKey(x => x.CartaoId).WillCascadeOnDelete(false);
            HasRequired(x => x.Transacao).WithMany(x => x.CartoesTransacoes).HasForeignKey(x => x.TransacaoId).WillCascadeOnDelete(false);
        }
    }
}
