/*
 * Maps PendenciaConciliacaoCC to table fin17_pendenciasconciliacao-contacorrente with an identity
 * key, and every mapped column is required. Each row belongs to one ContaCorrente through column
 * fin07_contacorrenteid.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Financeiro;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN17Configuration : EntityTypeConfiguration<PendenciaConciliacaoCC>
    {
        public FIN17Configuration()
        {
            this.ToTable("fin17_pendenciasconciliacao-contacorrente");
            this.HasKey(x => x.Id);

            this.Property(x => x.Id).HasColumnName("fin17_id").HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity).IsRequired();
            // varchar(max) stores this value as non-Unicode text with no length limit, unlike the
            // bounded columns around it.
            this.Property(x => x.DocumentoConciliacaoId).HasColumnName("fin17_documentoconciliacaoid").HasColumnType("varchar(max)").IsRequired();
            this.Property(x => x.ContaCorrenteId).HasColumnName("fin07_contacorrenteid").IsRequired();
            this.Property(x => x.Data).HasColumnName("fin17_data").IsRequired();
            this.Property(x => x.Descricao).HasColumnName("fin17_descricao").HasMaxLength(500).IsRequired();
            this.Property(x => x.Documento).HasColumnName("fin17_documento").HasMaxLength(100).IsRequired();
            this.Property(x => x.Tipo).HasColumnName("fin17_tipo").HasMaxLength(1).IsRequired();
            this.Property(x => x.Valor).HasColumnName("fin17_valor").HasTotalPrecision(2).IsRequired();

            // No cascade option is set here, so delete behaviour for a ContaCorrente that still
            // has rows in this table follows the model's conventions.
            this.HasRequired(x => x.ContaCorrente).WithMany().HasForeignKey(x => x.ContaCorrenteId);
        }
    }
}
