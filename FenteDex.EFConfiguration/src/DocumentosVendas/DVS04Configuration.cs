/*
 * Maps the DVTroco entity to the dvs04_trocos table in Entity Framework 6, naming each column,
 * marking which are required, and linking each row to a parent Informacao, a DocumentoFinanceiro
 * and an optional DocumentoFinanceiroInfo.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.DocumentosVendas
{
	public class DVS04Configuration : EntityTypeConfiguration<DVTroco>
	{
		public DVS04Configuration()
		{
			//Table
			ToTable("dvs04_trocos");

			//PK		
			HasKey(x => new { x.InformacaoId, x.Id });

			// Id is keyed together with InformacaoId and has no database generation, so the
			// application must assign it before insert, and it only has to be unique within one
			// parent.
			Property(x => x.Id).HasColumnName("dvs04_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
			Property(x => x.InformacaoId).HasColumnName("dvs01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
			Property(x => x.ConferenciaData).HasColumnName("dvs04_conferenciadata").IsOptional();
			Property(x => x.ConferenciaUsuario).HasColumnName("seg02_conferenciausuario").IsOptional();
			Property(x => x.DocumentoFinanceiroId).HasColumnName("aux10_id").HasMaxLength(3).IsRequired();
			Property(x => x.DocumentoFinanceiroInfoId).HasColumnName("fin10_id").IsOptional();
			Property(x => x.OrigemId).HasColumnName("dvs04_origemid").HasMaxLength(68).IsOptional();
			Property(x => x.Valor).HasColumnName("dvs04_valor").HasTotalPrecision(2).IsRequired();

			//Relationships
			HasRequired(x => x.Informacao).WithMany(x => x.Trocos).HasForeignKey(x => x.InformacaoId).WillCascadeOnDelete(true);
			// This link has no cascade, so a DocumentoFinanceiro row still referenced here cannot
			// be deleted, while the parent and DocumentoFinanceiroInfo links above and below do
			// cascade.
			HasRequired(x => x.DocumentoFinanceiro).WithMany().HasForeignKey(x => x.DocumentoFinanceiroId).WillCascadeOnDelete(false);
			HasOptional(x => x.DocumentoFinanceiroInfo).WithMany().HasForeignKey(x => x.DocumentoFinanceiroInfoId).WillCascadeOnDelete(true);
		}
	}
}
