/*
 * Maps DVTotal to the dvs06_totais table as a one-to-one companion of an Informacao row, holding
 * eight required money totals whose column settings come from the HasTotalPrecision extension with
 * argument 2.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.DocumentosVendas
{
	public class DVS06Configuration : EntityTypeConfiguration<DVTotal>
	{
		public DVS06Configuration()
		{
			//Table
			ToTable(@"dvs06_totais");

			//PK		
			HasKey(x => new { x.InformacaoId });

			// InformacaoId is both the primary key and, through the required-to-required
			// relationship below, the foreign key to Informacao. Each Informacao therefore has at
			// most one total row, the application must supply the value, and deleting the
			// Informacao deletes its totals.
			Property(x => x.InformacaoId).HasColumnName("dvs01_id").HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).IsRequired();
			Property(x => x.TotalAcrescimo).HasColumnName("dvs06_totalacrescimo").HasTotalPrecision(2).IsRequired();
			Property(x => x.TotalDesconto).HasColumnName("dvs06_totaldesconto").HasTotalPrecision(2).IsRequired();
			Property(x => x.TotalDocumento).HasColumnName("dvs06_totaldocumento").HasTotalPrecision(2).IsRequired();
			Property(x => x.TotalFrete).HasColumnName("dvs06_totalfrete").HasTotalPrecision(2).IsRequired();
			Property(x => x.TotalOutras).HasColumnName("dvs06_totaloutras").HasTotalPrecision(2).IsRequired();
			Property(x => x.TotalProdutos).HasColumnName("dvs06_totalprodutos").HasTotalPrecision(2).IsRequired();
			Property(x => x.TotalSeguro).HasColumnName("dvs06_totalseguro").HasTotalPrecision(2).IsRequired();
			Property(x => x.TotalTroco).HasColumnName("dvs06_totaltroco").HasTotalPrecision(2).IsRequired();

			//Relationships
			HasRequired(x => x.Informacao).WithRequiredDependent(x => x.Total).WillCascadeOnDelete(true);
		}
	}
}
