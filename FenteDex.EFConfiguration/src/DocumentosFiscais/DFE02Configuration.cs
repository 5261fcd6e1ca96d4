/*
 * Maps DFReferenciado to the dfe02_referenciados table. Each row links a referenced document,
 * identified by its access key, to a parent DFInformacao. The composite key and the cascading
 * relationship make the parent own these rows.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.DocumentosFiscais;

namespace FenteDex.EFConfiguration.DocumentosFiscais
{
    public class DFE02Configuration : EntityTypeConfiguration<DFReferenciado>
    {
        public DFE02Configuration()
        {
            ToTable("dfe02_referenciados");
            // With this composite key, the same access key may appear under different parents but
            // only once per parent, so adding the same pair twice fails.
            HasKey(x => new { x.InformacaoId, x.ChaveAcesso });
            HasIndex(x => new { x.InformacaoId, x.ChaveAcesso }).IsUnique();

            Ignore(x => x.CodigoVenda);
            Ignore(x => x.DataEmissao);
            Ignore(x => x.InfoRefIdDtkId);
            Ignore(x => x.VendaId);

            Property(x => x.ChaveAcesso).HasColumnName("dfe02_chaveacesso").HasMaxLength(48);
            Property(x => x.InformacaoId).HasColumnName("dfe01_id").IsRequired();
            Property(x => x.InfoRefId).HasColumnName("dfe01_inforefid").IsOptional();
            Property(x => x.Modelo).HasColumnName("dfe02_modelo").IsRequired().HasMaxLength(2);
            Property(x => x.Numero).HasColumnName("dfe02_numero").IsRequired().HasMaxLength(9);
            Property(x => x.Serie).HasColumnName("dfe02_serie").IsRequired().HasMaxLength(3);
            Property(x => x.Valor).HasColumnName("dfe02_valor").IsRequired().HasPrecision(18, 2);

            // Fills DFInformacao.Referenciados from dfe01_id. Because cascade is on, deleting a
            // parent in the database also deletes its referenced rows.
            HasRequired(x => x.Informacao).WithMany(x => x.Referenciados).HasForeignKey(x => x.InformacaoId).WillCascadeOnDelete();
        }
    }
}
