/*
 * Maps TPOperacaoContabil onto table tip11_operacoescontabeis with an Id and a required Nome of at
 * most 40 characters.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.EFConfiguration.Tipos
{
    public class TIP11Configuration : EntityTypeConfiguration<TPOperacaoContabil>
    {
        public TIP11Configuration()
        {
            this.ToTable("tip11_operacoescontabeis");
            // There is no HasKey call, so the key comes from Entity Framework's convention for a
            // property named Id. The key is not generated, so the code must set each Id, with a
            // length of up to 3.
            this.Property(x => x.Id)
                .HasColumnName("tip11_id")
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)
                .HasMaxLength(3)
                .IsRequired();
            this.Property(x => x.Nome)
                .HasColumnName("tip11_nome")
                .HasMaxLength(40)
                .IsRequired();
        }
    }
}
