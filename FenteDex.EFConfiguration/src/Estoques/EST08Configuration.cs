/*
 * Maps ConciliacaoEstoqueItem to est08_conciliacoesestoqueitens as the lines of a stock
 * reconciliation. Each item points to its parent ConciliacaoEstoque, which lists it in
 * ConciliacaoEstoqueItens, and to a Produto. The three quantity columns use the shared
 * quantity-precision extension, and the cost column uses total precision with the argument 2.
 * ProdutoDescricao is held in memory only.
 */
using FenteDex.BaseModels.Estoques;
using FenteDex.EFLibrary.Extensions;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Estoques
{
    public class EST08Configuration : EntityTypeConfiguration<ConciliacaoEstoqueItem>
    {
        public EST08Configuration()
        {
            ToTable("est08_conciliacoesestoqueitens");

            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("est08_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            Ignore(x => x.ProdutoDescricao);

            // The column name carries the est07 prefix of the parent table, and the relationship
            // at the end of the constructor binds it as the foreign key.
            Property(x => x.ConciliacaoEstoqueId)
                .HasColumnName("est07_conciliacoesid")
                .IsRequired();

            // Optional, unlike the parent's required opening time, so an item can be stored before
            // it has a start time.
            Property(x => x.DataHoraInicio)
                .HasColumnName("est08_datahorainicio")
                .IsOptional();

            Property(x => x.Index)
                .HasColumnName("est08_index")
                .IsRequired();

            Property(x => x.ProdutoId)
                .HasColumnName("prd01_produtoid")
                .IsRequired();

            Property(x => x.QuantidadeDiferenca)
                .HasColumnName("est08_quantidadediferenca")
                .HasQuantityPrecision()
                .IsRequired();

            Property(x => x.QuantidadeFinal)
                .HasColumnName("est08_quantidadefinal")
                .HasQuantityPrecision()
                .IsRequired();

            Property(x => x.QuantidadeInicial)
                .HasColumnName("est08_quantidadeinicial")
                .HasQuantityPrecision()
                .IsRequired();

            Property(x => x.ValorCusto)
                .HasColumnName("est08_valorcusto")
                .HasTotalPrecision(2)
                .IsRequired();

            HasRequired(x => x.Produto)
                .WithMany()
                .HasForeignKey(x => x.ProdutoId)
                .WillCascadeOnDelete(false);

            // Cascade is off, so the foreign key refuses the delete of a reconciliation that still
            // has items instead of removing them, and the items must be deleted first.
            HasRequired(x => x.ConciliacaoEstoque)
                .WithMany(x => x.ConciliacaoEstoqueItens)
                .HasForeignKey(x => x.ConciliacaoEstoqueId)
                .WillCascadeOnDelete(false);
        }
    }
}
