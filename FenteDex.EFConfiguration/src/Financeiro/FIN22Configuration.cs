/*
 * Maps CalculoValeFreteMovimento to fin22_calculosvalesfretesmovimentos through the Entity
 * Framework 6 fluent API, naming every stored column with its length or precision. Money fields
 * use the total-precision extension with 2, weights use the quantity one, and the partial
 * tolerance rate uses the percentage one. The scales behind those calls therefore live in
 * FenteDex.EFLibrary.Extensions, not in this class. Only one relationship, to Entidade, is
 * declared here.
 */
using FenteDex.BaseModels.Financeiro;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN22Configuration : EntityTypeConfiguration<CalculoValeFreteMovimento>
    {
        public FIN22Configuration()
        {
            ToTable("fin22_calculosvalesfretesmovimentos");
            // Id is the key and, through the identity option below, is assigned by the database on
            // insert, so any value set before saving is not stored.
            HasKey(x => x.Id);
            // ClienteCodigo and TipoNome have no column, so EF never reads them and code must fill
            // them after loading.
            Ignore(x => x.ClienteCodigo);
            Ignore(x => x.TipoNome);

            Property(x => x.Id).HasColumnName("fin22_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.Adiantamento).HasColumnName("fin22_adiantamento").HasTotalPrecision(2).IsRequired();
            Property(x => x.CalculoValeFreteId).HasColumnName("fin13_calculovalefreteid").IsRequired();
            // EntidadeId, stored in ent01_clienteid, is the foreign key used by the Entidade
            // relationship at the end.
            Property(x => x.EntidadeId).HasColumnName("ent01_clienteid").IsRequired();
            Property(x => x.NumeroDocumento).HasColumnName("fin22_numerodocumento").HasMaxLength(40).IsRequired();
            Property(x => x.Pedagio).HasColumnName("fin22_pedagio").HasTotalPrecision(2).IsRequired();
            Property(x => x.PesoChegada).HasColumnName("fin22_pesochegada").HasQuantityPrecision().IsRequired();
            Property(x => x.PesoSaida).HasColumnName("fin22_pesosaida").HasQuantityPrecision().IsRequired();
            Property(x => x.Preco).HasColumnName("fin22_preco").HasTotalPrecision(2).IsRequired();
            Property(x => x.Quebra).HasColumnName("fin22_quebra").HasTotalPrecision(2).IsRequired();
            Property(x => x.Tipo).HasColumnName("fin22_tipovalefrete").HasMaxLength(2).IsRequired();
            Property(x => x.ToleranciaParcial).HasColumnName("fin22_toleranciaparcial").HasTotalPrecision(2).IsRequired();
            Property(x => x.ToleranciaParcialTaxa).HasColumnName("fin22_toleranciaparcialTaxa").HasPercentualPrecision().IsRequired();
            Property(x => x.TotalLiquido).HasColumnName("fin22_totalliquido").HasTotalPrecision(2).IsRequired();
            Property(x => x.ValorFrete).HasColumnName("fin22_valorfrete").HasTotalPrecision(2).IsRequired();
            Property(x => x.SaldoFrete).HasColumnName("fin22_saldofrete").HasTotalPrecision(2).IsRequired();
            Property(x => x.Seguro).HasColumnName("fin22_seguro").HasTotalPrecision(2).IsRequired();
            // With cascade delete off, deleting an Entidade that movement rows still reference
            // fails at the database instead of removing those rows.
            HasRequired(x => x.Entidade).WithMany().HasForeignKey(x => x.EntidadeId).WillCascadeOnDelete(false);
        }
    }
}
