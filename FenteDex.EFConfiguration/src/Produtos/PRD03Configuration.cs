using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Produtos;

namespace FenteDex.EFConfiguration.Produtos;

/// <summary>
/// Maps GrupoProduto onto prd03_grupos. Groups form a tree through GrupoId, with ParentGrupo and
/// SubGrupos as the two ends.
/// </summary>
public class PRD03Configuration : EntityTypeConfiguration<GrupoProduto>
{
    public PRD03Configuration()
    {
        ToTable("prd03_grupos");
        HasKey(x => x.Id);

        Property(x => x.Id).HasColumnName("prd03_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
        Property(x => x.CodigoDepartamento).HasColumnName("prd03_codigodepartamento").HasMaxLength(10).IsOptional();
        // The description is required and holds at most 60 characters.
        Property(x => x.Descricao).HasColumnName("prd03_descricao").HasMaxLength(60).IsRequired();
        Property(x => x.GerarCargaBalanca).HasColumnName("prd03_geracargabalanca").IsRequired();
        // A group with a parent group is a subgroup of it.
        Property(x => x.GrupoId).HasColumnName("prd03_grupoid").IsOptional();
        Property(x => x.Icone).HasColumnName("prd03_icone").HasMaxLength(100).IsOptional();
        Property(x => x.Insumo).HasColumnName("prd03_insumo").IsRequired();
        Property(x => x.MovimentaInventario).HasColumnName("prd03_movimentainventario").IsRequired();
        Property(x => x.Sistema).HasColumnName("prd03_sistema").IsRequired();
        Property(x => x.TicketCozinha).HasColumnName("prd03_ticketcozinha").IsRequired();
        // A group may have no product type.
        Property(x => x.TipoProdutoId).HasColumnName("tip04_id").IsOptional();
        Property(x => x.TipoSped).HasColumnName("prd03_tiposped").HasMaxLength(2).IsOptional();
        Property(x => x.UsoConsumo).HasColumnName("prd03_usoconsumo").IsRequired();
        Property(x => x.UtilizarPlanoContasGrupo).HasColumnName("prd03_utilizarplanocontasgrupo").IsRequired();

        // With cascade off, deleting a group never removes its subgroups, and the database refuses
        // the delete while subgroups still point to it.
        HasOptional(x => x.ParentGrupo).WithMany(x => x.SubGrupos).HasForeignKey(x => x.GrupoId).WillCascadeOnDelete(false);
        HasOptional(x => x.TipoProduto).WithMany().HasForeignKey(x => x.TipoProdutoId).WillCascadeOnDelete(false);
    }
}
