/*
 * Maps rows keyed by EntidadeId, TipoId and EntidadeParentId onto table rel01_ent01xtip01 for
 * Entity Framework 6 code-first. The constructor sets the table, a three-part key, each column
 * with its required or optional status, and four optional references whose deletes never cascade.
 * The mapping does not tie the required flags to the optional dates and user ids, so a row can be
 * marked blocked without a block date or user.
 */
using FenteDex.BaseModels.Relacionamentos;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL01Configuration : EntityTypeConfiguration<REL01_ENT01XTIP01>
    {
        public REL01Configuration()
        {
            ToTable("rel01_ent01xtip01");
            // Because EntidadeParentId is part of the key, the same EntidadeId and TipoId may
            // repeat under different parents: (5, T, 1) and (5, T, 2) can coexist, but a second
            // (5, T, 1) is rejected.
            HasKey(x => new { x.EntidadeId, x.TipoId, x.EntidadeParentId });

            Property(x => x.EntidadeId)
                .HasColumnName("ent01_id")
                .IsRequired();

            Property(x => x.EntidadeParentId)
                .HasColumnName("ent01_parentid")
                .IsRequired();

            // HasMaxLength(3) caps this key column at a length of three, so longer values are
            // rejected.
            Property(x => x.TipoId)
                .HasColumnName("tip01_id")
                .HasMaxLength(3)
                .IsRequired();

            Property(x => x.AtivarExcecao)
                .HasColumnName("rel01_ativarexcecao")
                .IsRequired();

            Property(x => x.Bloqueado)
                .HasColumnName("rel01_bloqueado")
                .IsRequired();

            // This foreign key for ContaCorrente is stored in fin07_controleid, whose name differs
            // from the property's. A null value means no link.
            Property(x => x.ContaCorrenteId)
                .HasColumnName("fin07_controleid")
                .IsOptional();

            Property(x => x.DataBloqueio)
                .HasColumnName("rel01_databloqueio")
                .IsOptional(); // Nem todo relacionamento possui data de bloqueio

            Property(x => x.DataDesativacao)
                .HasColumnName("rel01_datadesativacao")
                .IsOptional(); // Nem todo relacionamento possui data de desativação

            Property(x => x.DataExclusao)
                .HasColumnName("rel01_dataexclusao")
                .IsOptional(); // Nem todo relacionamento possui data de exclusão

            Property(x => x.Desativado)
                .HasColumnName("rel01_desativado")
                .IsRequired();

            Property(x => x.FornecedorServicos)
                .HasColumnName("rel01_fornecedorservicos")
                .IsRequired();

            Property(x => x.RecolheIrrf)
                .HasColumnName("rel01_recolheirrf")
                .IsRequired();

            Property(x => x.UsuarioBloqueioId)
                .HasColumnName("seg02_usuariobloqueioid")
                .IsOptional(); // Nem todo relacionamento possui usuário de bloqueio

            Property(x => x.UsuarioDesativacaoId)
                .HasColumnName("seg02_usuariodesativacaoid")
                .IsOptional(); // Nem todo relacionamento possui usuário de desativação

            Property(x => x.UsuarioExclusaoId)
                .HasColumnName("seg02_usuarioexclusaoid")
                .IsOptional(); // Nem todo relacionamento possui usuário de exclusão

            // WithMany() with no argument leaves the referenced type without a collection back to
            // these rows. Since cascade is off, deleting a referenced row that is still in use
            // here fails in the database and does not remove these rows.
            HasOptional(x => x.ContaCorrente)
                .WithMany()
                .HasForeignKey(x => x.ContaCorrenteId)
                .WillCascadeOnDelete(false); // "NO ACTION"

            HasOptional(x => x.UsuarioBloqueio)
                .WithMany()
                .HasForeignKey(x => x.UsuarioBloqueioId)
                .WillCascadeOnDelete(false); // "NO ACTION"

            HasOptional(x => x.UsuarioDesativacao)
                .WithMany()
                .HasForeignKey(x => x.UsuarioDesativacaoId)
                .WillCascadeOnDelete(false); // "NO ACTION"

            HasOptional(x => x.UsuarioExclusao)
                .WithMany()
                .HasForeignKey(x => x.UsuarioExclusaoId)
                .WillCascadeOnDelete(false); // "NO ACTION"
        }
    }
}
