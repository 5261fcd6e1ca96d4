/*
 * Maps AutorizadoDownloadNFe to ent08_autorizadosdownloadsnfe. Each row holds a CpfCnpj value and
 * a name, tied to a required entity whose AutorizadosDownloadsNFe collection lists them.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Entidades;

namespace FenteDex.EFConfiguration.Entidades
{
    public class ENT08Configuration : EntityTypeConfiguration<AutorizadoDownloadNFe>
    {
        public ENT08Configuration()
            : base()
        {
            ToTable("ent08_autorizadosdownloadsnfe");

            // CpfCnpj alone is the key, so a given value can appear in only one row across all
            // entities, not once per entity.
            HasKey(x => new { x.CpfCnpj });

			// This index on (EntidadeId, CpfCnpj) speeds lookups by entity but does not change
			// which values the key allows.
			HasIndex(x => new { x.EntidadeId, x.CpfCnpj });

			Property(x => x.CpfCnpj)
				.HasColumnName("ent08_cpfcnpj")
				.HasMaxLength(18)
				.IsRequired();

			Property(x => x.EntidadeId)
				.HasColumnName("ent01_entidadeid")
				.HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
				.IsRequired();

			Property(x => x.Nome)
				.HasColumnName("ent08_nome")
				.HasMaxLength(100)
				.IsRequired();

			HasRequired(x => x.Entidade)
				.WithMany(x => x.AutorizadosDownloadsNFe)
				.HasForeignKey(x => x.EntidadeId)
				.WillCascadeOnDelete(false);
		}
	}
}
