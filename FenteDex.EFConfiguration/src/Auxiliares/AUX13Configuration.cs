/*
 * Maps RedeTEF to table aux13_redestef and links each PDV to one required network.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Auxiliares
{
    public class AUX13Configuration : EntityTypeConfiguration<RedeTEF>
    {
        public AUX13Configuration()
        {
            ToTable("aux13_redestef");
            HasKey(x => x.Id);
            // Id is an identity column, so the database assigns it on insert, and any value set
            // beforehand is not stored.
            Property(x => x.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).HasColumnName("aux13_id").IsRequired();
            Property(x => x.Caminho_GerenciadorPadrao).HasColumnName("aux13_gerenciadorpadrao").IsRequired();
            Property(x => x.Nome).HasColumnName("aux13_nome").IsRequired().HasMaxLength(200);
            Property(x => x.Caminho_Req).HasColumnName("aux13_req").IsRequired();
            Property(x => x.Caminho_Resp).HasColumnName("aux13_resp").IsRequired();
            Property(x => x.TipoComunicacaoTef).HasColumnName("aux13_tipocomunicacaotef").IsRequired();

            // Each PDV must reference a network through RedeTefId. Cascade is off, so deleting a
            // network that still has PDVs fails instead of removing them.
            HasMany(x => x.PDVs).WithRequired(x => x.RedeTef).HasForeignKey(x => x.RedeTefId).WillCascadeOnDelete(false);
        }
    }

}
