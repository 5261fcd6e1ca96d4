/*
 * Maps DFPagamento, the payments of a fiscal document, to dfe06_pagamento. Each row is keyed by
 * document and payment number and linked to a required aux10 record, an optional fin10 record and
 * its owning Informacao.
 */
using FenteDex.BaseModels.DocumentosFiscais;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.DocumentosFiscais
{
  public class DFE06Configuration : EntityTypeConfiguration<DFPagamento>
  {
    public DFE06Configuration()
    {
      ToTable("dfe06_pagamento");

      // Id only has to be unique within one Informacao: payments 1 and 2 of document 10 can
      // coexist with payment 1 of document 11. The caller assigns Id, since database generation is
      // off.
      HasKey(x => new { x.InformacaoId, x.Id });

      // Not mapped
      Ignore(x => x.DocumentoFinanceiroNome);
      // These two members exist on the class but get no column.
      Ignore(x => x.TipoPagamentoDFe);

      // Database
      Property(x => x.Id).HasColumnName("dfe06_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
      Property(x => x.InformacaoId).HasColumnName("dfe01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
      Property(x => x.DocumentoFinanceiroId).HasColumnName("aux10_id").HasMaxLength(3).IsRequired();
      Property(x => x.DocumentoFinanceiroInfoId).HasColumnName("fin10_id").IsOptional();
      Property(x => x.Tipo).HasColumnName("dfe06_tipo").HasMaxLength(1).IsOptional();
      Property(x => x.Valor).HasColumnName("dfe06_valor").HasTotalPrecision(2).IsRequired();
      // Foreign
      HasRequired(x => x.DocumentoFinanceiro)
        .WithMany()
        .HasForeignKey(x => x.DocumentoFinanceiroId)
        .WillCascadeOnDelete(false);

      HasOptional(x => x.DocumentoFinanceiroInfo)
        .WithMany()
        .HasForeignKey(x => x.DocumentoFinanceiroInfoId)
        .WillCascadeOnDelete(true);

      HasRequired(x => x.Informacao)
        .WithMany(x => x.Pagamentos)
        .HasForeignKey(x => x.InformacaoId)
        .WillCascadeOnDelete(true);
    }
  }
}
