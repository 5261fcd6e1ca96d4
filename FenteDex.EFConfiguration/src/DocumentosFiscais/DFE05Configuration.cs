/*
 * Maps the DFTotal entity to the dfe05_totais table using Entity Framework 6 fluent configuration,
 * with one row of money totals per fiscal document information record. The row shares its key with
 * that record, so it can only be inserted once the Informacao exists, and it is removed along with
 * it.
 */
using FenteDex.BaseModels.DocumentosFiscais;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.DocumentosFiscais
{
  public class DFE05Configuration : EntityTypeConfiguration<DFTotal>
  {
    public DFE05Configuration()
    {
      ToTable("dfe05_totais");
      HasKey(x => x.InformacaoId);
      // The key is not generated by the database. It must hold the dfe01_id of the owning
      // Informacao, so one value serves as both the primary key and the link to the parent.
      Property(x => x.InformacaoId).HasColumnName("dfe01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();

      // Every total column below follows the same pattern: it is required and uses
      // HasTotalPrecision(2) from FenteDex.EFLibrary.Extensions. A new total needs its own column
      // name plus this same call.
      Property(x => x.TotalDesconto).HasColumnName("dfe05_totaldesconto").HasTotalPrecision(2).IsRequired();
      Property(x => x.TotalDocumento).HasColumnName("dfe05_totaldocumento").HasTotalPrecision(2).IsRequired();
      Property(x => x.TotalFCP).HasColumnName("dfe05_totalfcp").HasTotalPrecision(2).IsRequired();
      Property(x => x.TotalFCPDifalDest).HasColumnName("dfe05_totalfcpdifaldest").HasTotalPrecision(2).IsRequired();
      Property(x => x.TotalFCPDifalRem).HasColumnName("dfe05_totalfcpdifalrem").HasTotalPrecision(2).IsRequired();
      Property(x => x.TotalICMSDifalDest).HasColumnName("dfe05_totalicmsdifaldest").HasTotalPrecision(2).IsRequired();
      Property(x => x.TotalICMSDifalRem).HasColumnName("dfe05_totalicmsdifalrem").HasTotalPrecision(2).IsRequired();
      Property(x => x.TotalFCPST).HasColumnName("dfe05_totalfcpst").HasTotalPrecision(2).IsRequired();
      Property(x => x.TotalFCPSTRet).HasColumnName("dfe05_totalfcpstret").HasTotalPrecision(2).IsRequired();
      Property(x => x.TotalFrete).HasColumnName("dfe05_totalfrete").HasTotalPrecision(2).IsRequired();
      Property(x => x.TotalOutras).HasColumnName("dfe05_totaloutras").HasTotalPrecision(2).IsRequired();
      Property(x => x.TotalProdutos).HasColumnName("dfe05_totalprodutos").HasTotalPrecision(2).IsRequired();
      Property(x => x.TotalSeguro).HasColumnName("dfe05_totalseguro").HasTotalPrecision(2).IsRequired();
      Property(x => x.TotalTributaveis).HasColumnName("dfe05_totaltributaveis").HasTotalPrecision(2).IsRequired();
      Property(x => x.TotalTroco).HasColumnName("dfe05_totaltroco").HasTotalPrecision(2).IsRequired();

      
      // WithRequiredDependent makes DFTotal the dependent side of a one-to-one link, so
      // InformacaoId also acts as the foreign key. Cascade delete drops the totals row when its
      // Informacao is deleted.
      HasRequired(x => x.Informacao).WithRequiredDependent(x => x.Total).WillCascadeOnDelete(true);
    }
  }
}
