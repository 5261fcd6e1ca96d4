/*
 * Maps the service configuration entity to sis22_servicos, storing credential fields, the two URLs
 * and the external ids as non-Unicode columns with maximum lengths. Only Id, Desativado, Descricao
 * and TipoServico are marked required. The other columns take their nullability from the property
 * types.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS22Configuration : EntityTypeConfiguration<Servico>
    {
        public SIS22Configuration()
        {
            ToTable("sis22_servicos");
            HasKey(x => x.Id);

            // No DatabaseGeneratedOption is set, so whether the database generates Id follows EF's
            // conventions for the key's type.
            Property(x => x.Id).HasColumnName("sis22_id").IsRequired();
            // IsUnicode(false) makes these varchar rather than nvarchar columns on SQL Server, so
            // characters outside the database code page may not round-trip.
            Property(x => x.Cred_Banco).HasColumnName("sis22_cred_banco").HasMaxLength(100).IsUnicode(false);
            Property(x => x.Cred_Chave).HasColumnName("sis22_cred_chave").HasMaxLength(500).IsUnicode(false);
            Property(x => x.Cred_Identificador).HasColumnName("sis22_cred_Identificador").HasMaxLength(200).IsUnicode(false);
            Property(x => x.Cred_IdentificadorPublish).HasColumnName("sis22_cred_Identificadorpublish").HasMaxLength(200).IsUnicode(false);
            Property(x => x.Cred_IdentificadorSubscribe).HasColumnName("sis22_cred_Identificadorsubscribe").HasMaxLength(200).IsUnicode(false);
            Property(x => x.Cred_Hash).HasColumnName("sis22_cred_hash").HasMaxLength(200).IsUnicode(false);
            Property(x => x.Cred_Modo).HasColumnName("sis22_cred_modo").HasMaxLength(10).IsUnicode(false);
            Property(x => x.Cred_QueryFilter).HasColumnName("sis22_cred_queryfilter").HasMaxLength(200).IsUnicode(false);
            Property(x => x.Cred_Senha).HasColumnName("sis22_cred_senha").HasMaxLength(200).IsUnicode(false);
            Property(x => x.Cred_Tipo).HasColumnName("sis22_cred_tipo").HasMaxLength(10).IsUnicode(false);
            Property(x => x.Cred_Usuario).HasColumnName("sis22_cred_usuario").HasMaxLength(200).IsUnicode(false);
            Property(x => x.Desativado).HasColumnName("sis22_desativado").IsRequired();
            // Descricao is the only text column this mapping requires, so it must be non-null when
            // saved.
            Property(x => x.Descricao).HasColumnName("sis22_descricao").IsRequired().HasMaxLength(100).IsUnicode(false);
            Property(x => x.IdChaveEstrangeira).HasColumnName("sis22_idchaveestrangeira").HasMaxLength(50).IsUnicode(false);
            Property(x => x.IdApi).HasColumnName("sis22_idapi").HasMaxLength(50).IsUnicode(false);
            Property(x => x.UrlProducao).HasColumnName("sis22_urlproducao").HasMaxLength(200).IsUnicode(false);
            Property(x => x.UrlHomologacao).HasColumnName("sis22_urlhomologacao").HasMaxLength(200).IsUnicode(false);
            Property(x => x.TipoServico).HasColumnName("sis22_tiposervico").IsRequired();
        }
    }
}
