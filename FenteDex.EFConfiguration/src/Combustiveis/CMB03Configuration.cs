/*
 * Maps CartaoIdentFid to table cmb03_cartoesidentfid through the Entity Framework fluent API. The
 * constructor sets the key, column names and required flags, leaves Descricao unmapped and adds an
 * optional link to a Funcionario.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Combustiveis;

namespace FenteDex.EFConfiguration.Combustiveis
{
    public class CMB03Configuration : EntityTypeConfiguration<CartaoIdentFid>
    {
        public CMB03Configuration()
        {
            ToTable("cmb03_cartoesidentfid");

            HasKey(x => new { x.Id });            

            Property(x => x.Id).HasColumnName("cmb03_id").HasMaxLength(20).IsRequired();
            Ignore(x => x.Descricao);
            Property(x => x.SincronizarComTodosMonitores).HasColumnName("cmb03_sincronizarcomtodosmonitores").IsRequired();
            Property(x => x.Desativado).HasColumnName("cmb03_desativado").IsRequired();
            Property(x => x.Nivel).HasColumnName("cmb03_nivel").IsRequired();
            Property(x => x.Permissao).HasColumnName("cmb03_permissao").IsRequired();
            Property(x => x.QtdeAbastecimentoAberto).HasColumnName("cmb03_qtdeabastecimentoaberto").IsRequired();            
            Property(x => x.FuncionarioId).HasColumnName("ent01_funcionarioid").IsOptional();

            // The link has no inverse collection. With cascade off, deleting a Funcionario never
            // deletes cards, so any card row still holding its id in ent01_funcionarioid makes the
            // database refuse the delete unless that id is nulled first.
            HasOptional(x => x.Funcionario).WithMany().HasForeignKey(x => x.FuncionarioId).WillCascadeOnDelete(false);
        }
    }
}
