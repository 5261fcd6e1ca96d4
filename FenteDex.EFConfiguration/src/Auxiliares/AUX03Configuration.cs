/*
 * Maps CFOP to aux03_cfop, including an optional self-reference that lets a CFOP row point to a
 * parent CFOP and list its children in Filhos.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;

namespace FenteDex.EFConfiguration.Auxiliares
{
	public class AUX03Configuration : EntityTypeConfiguration<CFOP>
	{
		public AUX03Configuration()
		{
			ToTable("aux03_cfop");

			HasKey(x => x.Id);
			Property(x => x.Id).HasColumnName("aux03_id").HasMaxLength(4).IsRequired();
			Property(x => x.Aplicacao).HasColumnName("aux03_aplicacao").HasMaxLength(900);
			// CFOPId holds the parent's key, so it shares the 4-character limit of Id; a null
			// value means the entry has no parent.
			Property(x => x.CFOPId).HasColumnName("aux03_cfopId").HasMaxLength(4);
			Property(x => x.CTe).HasColumnName("aux03_cte").IsRequired();
			Property(x => x.DFe).HasColumnName("aux03_dfe").IsRequired();
			Property(x => x.Devolucao).HasColumnName("aux03_devolucao").IsRequired();
			Property(x => x.Descricao).HasColumnName("aux03_descricao").HasMaxLength(450).IsRequired();
			Property(x => x.ExigeGrupoCombustivel).HasColumnName("aux03_exigegrupocombustivel").IsRequired();
			Property(x => x.ExigeGrupoEncerrantes).HasColumnName("aux03_exigegrupoencerrantes").IsRequired();
			Property(x => x.ExigeTransportador).HasColumnName("aux03_exigetransportador").IsRequired();
			Property(x => x.NaoGeraCreditoICMS).HasColumnName("aux03_naogeracreditoicms").IsRequired();
			Property(x => x.NaoGeraCreditoPISCOFINS).HasColumnName("aux03_naogeracreditopiscofins").IsRequired();
			Property(x => x.NFCe).HasColumnName("aux03_nfce").IsRequired();
			Property(x => x.OrigemOperacao).HasColumnName("aux03_origemoperacao").HasMaxLength(1).IsRequired();
			Property(x => x.TipoOperacao).HasColumnName("aux03_tipooperacao").HasMaxLength(1).IsRequired();            

			// Cascade is off because SQL Server refuses cascading deletes on a self-referencing
			// foreign key, so at the database a parent still referenced by children cannot be
			// deleted until their CFOPId is cleared or changed.
			HasOptional(f => f.ParentCFOP).WithMany(p => p.Filhos).HasForeignKey(p => p.CFOPId).WillCascadeOnDelete(false);
        }
	}
}
