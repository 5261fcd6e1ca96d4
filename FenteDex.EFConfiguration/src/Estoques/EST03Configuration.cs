/*
 * Maps the SaldoEstoque balance rows to their table for Entity Framework 6. The composite key of
 * Data, EstoqueId and ProdutoId allows one row per stock, product and date. EstoqueId and
 * ProdutoId also serve as required foreign keys to Estoque and Produto.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.EFLibrary.Extensions;
using FenteDex.BaseModels.Estoques;

namespace FenteDex.EFConfiguration.Estoques
{
    public class EST03Configuration : EntityTypeConfiguration<SaldoEstoque>
    {

        /// <summary>
        /// Construtor Padrão do mapeamento
        /// </summary>
        public EST03Configuration()
        {
            // The primary key set below means that inserting a second row with the same date,
            // stock and product violates it. The order of properties in the key's anonymous type
            // sets the order of the key columns.
            ToTable(TableName.SaldoEstoque);

            // Chave primária
            HasKey(x => new { x.Data, x.EstoqueId, x.ProdutoId });
            
            //--- Configuração das Propriedades --------------------------------------------

            //Configuração dos campos

            Property(x => x.Data)
                .HasColumnName(Field.SaldoEstoque.Data)
                .IsRequired();

            Property(x => x.EstoqueId)
                .HasColumnName(Field.SaldoEstoque.EstoqueId)
                .IsRequired();

            Property(x => x.ProdutoId)
                .HasColumnName(Field.SaldoEstoque.ProdutoId)
                .IsRequired();

            Property(x => x.DashStamp)
                .HasColumnName(Field.SaldoEstoque.DashStamp)
                .HasMaxLength(Length.DashStamp)
                .IsOptional();

            // SaldoInicial, SaldoFinal, TotalEntradas and TotalSaidas all use the same
            // HasTotalPrecision(2) call from the project's extensions. PrecoVendaMedio does not
            // use it.
            Property(x => x.SaldoInicial)
                .HasColumnName(Field.SaldoEstoque.SaldoInicial)
                .HasTotalPrecision(2)
                .IsRequired();

            Property(x => x.SaldoFinal)
                .HasColumnName(Field.SaldoEstoque.SaldoFinal)
                .HasTotalPrecision(2)        
                .IsRequired();

            Property(x => x.TotalEntradas)
                .HasColumnName(Field.SaldoEstoque.TotalEntradas)
                .HasTotalPrecision(2)
                .IsRequired();


            Property(x => x.TotalSaidas)
                .HasColumnName(Field.SaldoEstoque.TotalSaidas)
                .HasTotalPrecision(2)
                .IsRequired();

            Property(x => x.Partida)
                .HasColumnName(Field.SaldoEstoque.Partida)
                .IsRequired();

            Property(x => x.PrecoVendaMedio)
                .HasColumnName(Field.SaldoEstoque.PrecoVendaMedio)
                .IsRequired();

            //--- Chaves Estrangeiras e Navegação

            HasRequired(x => x.Estoque)
               .WithMany()
               .HasForeignKey(x => x.EstoqueId)
               .WillCascadeOnDelete(false);

            // WithMany() with no argument leaves Estoque and Produto without a collection of
            // balances. With cascade off, deleting a stock or product that still has balance rows
            // fails.
            HasRequired(x => x.Produto)
                .WithMany()
                .HasForeignKey(x => x.ProdutoId)
                .WillCascadeOnDelete(false);

        }
    }
}
