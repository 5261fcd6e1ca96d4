/*
 * Maps DVComissionamento, a commission record that ties a sale document, product, employee and
 * commission campaign to the sale, cost, profit and commission amounts stored for it. The database
 * generates the key, and the application supplies every foreign key. None of the six relationships
 * cascades on delete, so removing a referenced record never removes its commission rows.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.DocumentosVendas
{
    public class DVS08Configuration : EntityTypeConfiguration<DVComissionamento>
    {
        public DVS08Configuration()
        {
            ToTable("dvs08_comissionamentos");
            HasKey(x => x.Id);

            Property(x => x.Id).HasColumnName("dvs08_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.AplicarSobre).HasColumnName("dvs08_aplicarsobre").HasMaxLength(10).IsOptional();
            // BicoId and EstoqueId are nullable. They back the two optional relationships below
            // and may be left empty.
            Property(x => x.BicoId).HasColumnName("cmb02_id").IsOptional();
            Property(x => x.CampanhaComissionamentoId).HasColumnName("cad10_id").IsRequired();
            Property(x => x.DataHora).HasColumnName("dvs08_datahora").IsRequired();
            // The application sets this value explicitly because it refers to an existing sale
            // document rather than a new identity.
            Property(x => x.DVInformacaoId).HasColumnName("dvs01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.Encerrante).HasColumnName("dvs08_encerrante").HasQuantityPrecision().IsOptional();
            Property(x => x.EstoqueId).HasColumnName("est01_id").IsOptional();
            Property(x => x.FuncionarioId).HasColumnName("ent01_id").IsRequired();
            Property(x => x.ProdutoId).HasColumnName("prd01_id").IsRequired();
            Property(x => x.Retida).HasColumnName("dvs08_retida").IsRequired();
            Property(x => x.Quantidade).HasColumnName("dvs08_quantidade").HasQuantityPrecision().IsRequired();
            Property(x => x.SaldoQuantidade).HasColumnName("dvs08_saldoquantidade").HasQuantityPrecision().IsRequired();
            // All money amounts use the same total-precision extension with argument 2. Quantities
            // and the rate use their own precision extensions, so changing one of those extensions
            // also changes every entity that calls it, including DVProdutoCustomizacao.
            Property(x => x.SaldoVenda).HasColumnName("dvs08_saldovenda").HasTotalPrecision(2).IsRequired();
            Property(x => x.Taxa).HasColumnName("dvs08_taxa").HasPercentualPrecision().IsRequired();
            Property(x => x.TipoComissao).HasColumnName("dvs08_tipocomissao").HasMaxLength(1).IsRequired();
            Property(x => x.ValorAcrescimo).HasColumnName("dvs08_valoracrescimo").HasTotalPrecision(2).IsRequired();
            Property(x => x.ValorComissao).HasColumnName("dvs08_valorcomissao").HasTotalPrecision(2).IsRequired();
            Property(x => x.ValorCusto).HasColumnName("dvs08_valorcusto").HasTotalPrecision(2).IsRequired();
            Property(x => x.ValorDesconto).HasColumnName("dvs08_valordesconto").HasTotalPrecision(2).IsRequired();
            Property(x => x.ValorLucro).HasColumnName("dvs08_valorlucro").HasTotalPrecision(2).IsRequired();
            Property(x => x.ValorVenda).HasColumnName("dvs08_valorvenda").HasTotalPrecision(2).IsRequired();

            HasOptional(e => e.BicoCombustivel).WithMany().HasForeignKey(e => e.BicoId).WillCascadeOnDelete(false);
            // Only the campaign exposes an inverse collection. The other relationships configured
            // here have no navigation back from the principal.
            HasRequired(e => e.CampanhaComissionamento).WithMany(e => e.DVComissionamento).HasForeignKey(e => e.CampanhaComissionamentoId).WillCascadeOnDelete(false);
            HasRequired(e => e.DVInformacao).WithMany().HasForeignKey(e => e.DVInformacaoId).WillCascadeOnDelete(false);
            HasOptional(e => e.Estoque).WithMany().HasForeignKey(e => e.EstoqueId).WillCascadeOnDelete(false);
            HasRequired(e => e.Funcionario).WithMany().HasForeignKey(e => e.FuncionarioId).WillCascadeOnDelete(false);
            HasRequired(e => e.Produto).WithMany().HasForeignKey(e => e.ProdutoId).WillCascadeOnDelete(false);
        }
    }
}
