/*
 * Maps the blacklist entry entity to sis19_listanegra, recording who added an entry and when, and
 * optionally who removed it and when. Codigo and Nome are required columns of the row itself,
 * while the link to an entity is optional.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS19Configuration : EntityTypeConfiguration<ListaNegra>
    {
        public SIS19Configuration()
        {
            ToTable("sis19_listanegra");

            HasKey(x => new { x.Id });
            // These three properties get no column, so EF neither saves them nor fills them when
            // loading a row.
            Ignore(x => x.Cliente);
            Ignore(x => x.UsuarioInclusaoNome);
            Ignore(x => x.UsuarioRemocaoNome);

            Property(x => x.Id).HasColumnName("sis19_id").IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(x => x.Codigo).HasColumnName("sis19_codigo").HasMaxLength(14).IsRequired();
            Property(x => x.DataInclusao).HasColumnName("sis19_datainclusao").IsRequired();
            Property(x => x.DataRemocao).HasColumnName("sis19_dataremocao").IsOptional();
            Property(x => x.EntidadeId).HasColumnName("ent01_id").IsOptional();
            Property(x => x.Motivo).HasColumnName("sis19_motivo").HasMaxLength(200).IsRequired();
            Property(x => x.Nome).HasColumnName("sis19_nome").HasMaxLength(100).IsRequired();
            Property(x => x.TipoEntrada).HasColumnName("sis19_tipoentrada").HasMaxLength(1).IsRequired();
            Property(x => x.TipoSaida).HasColumnName("sis19_tiposaida").HasMaxLength(1).IsOptional();
            Property(x => x.UsuarioInclusaoId).HasColumnName("seg02_usuarioinclusaoid").IsRequired();
            Property(x => x.UsuarioRemocaoId).HasColumnName("seg02_usuarioremocaoid").IsOptional();

            HasOptional(x => x.Entidade).WithMany().HasForeignKey(x => x.EntidadeId).WillCascadeOnDelete(false);
            // Both user links point at the same user entity through separate foreign keys. The
            // inclusion user is required and the removal user is optional. Cascade is off, so a
            // user referenced by either key cannot be deleted.
            HasRequired(x => x.UsuarioInclusao).WithMany().HasForeignKey(x => x.UsuarioInclusaoId).WillCascadeOnDelete(false);
            HasOptional(x => x.UsuarioRemocao).WithMany().HasForeignKey(x => x.UsuarioRemocaoId).WillCascadeOnDelete(false);
        }
    }
}
