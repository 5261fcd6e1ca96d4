/*
 * Maps TPMensagem onto table tip12_mensagem as an Id with a length limit of 3 and a required Nome
 * of up to 40.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.EFConfiguration.Tipos
{
    public class TIP12Configuration : EntityTypeConfiguration<TPMensagem>
    {
        public TIP12Configuration()
        {
            this.ToTable("tip12_mensagem");
            // Here the key is declared explicitly, unlike in the tip11 mapping.
            this.HasKey(x => x.Id);
            this.Property(x => x.Id)
                .HasColumnName("tip12_id")
                .HasMaxLength(3)
                .IsRequired();
            this.Property(x => x.Nome)
                .HasColumnName("tip12_nome")
                .HasMaxLength(40)
                .IsRequired();
        }
    }
}
