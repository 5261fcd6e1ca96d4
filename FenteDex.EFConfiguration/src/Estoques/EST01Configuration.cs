/*
 * Maps the Estoque entity to its table for Entity Framework 6, taking table, column names and
 * lengths from the shared TableName, Field and Length constants. The constructor declares
 * everything: the key the application supplies, a unique code per company, and two foreign keys
 * without cascading deletes.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Estoques;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Estoques
{
    public class EST01Configuration : EntityTypeConfiguration<Estoque >
    {

        /// <summary>
        /// Construtor Padrão do mapeamento
        /// </summary>
        public EST01Configuration()
        {
            // Id is not generated by the database (DatabaseGeneratedOption.None), so callers must
            // set it before inserting. The unique index on Codigo plus EmpresaId lets two
            // companies reuse a code but rejects a repeat within one. SaldoTotal is ignored, so it
            // is never stored.
            ToTable(TableName.Estoque);

            // Chave primária
            HasKey(x => x.Id);

            //Índice
            HasIndex(x => new { x.Codigo, x.EmpresaId}).IsUnique();
            
            //--- Configuração das Propriedades --------------------------------------------

            //--- Propriedades não mapeaveis
            Ignore(x => x.SaldoTotal);

            //Configuração dos campos

            Property(x => x.Id)
                .HasColumnName(Field.Estoque.Id)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .IsRequired();

            Property(x => x.Codigo)
                .HasColumnName(Field.Estoque.Codigo)
                .HasMaxLength(Length.Estoque.Codigo)
                .IsRequired();

            Property(x => x.EmpresaId)
                .HasColumnName(Field.Estoque.EmpresaId)
                .IsRequired();

            // With no IsRequired here or on PadraoSaida, nullability follows the property's CLR
            // type.
            Property(p => p.Combustivel)
                .HasColumnName(Field.Estoque.Combustivel);

            Property(x => x.Desativado)
                .HasColumnName(Field.Estoque.Desativado)
                .IsRequired();

            Property(x => x.Descricao)
               .HasColumnName(Field.Estoque.Descricao)
               .HasMaxLength(Length.Estoque.Descricao)
               .IsRequired();

            Property(p => p.PadraoEntrada)
                .HasColumnName(Field.Estoque.PadraoEntrada)
                .IsRequired();

            Property(p => p.PadraoSaida)
                .HasColumnName(Field.Estoque.PadraoSaida);

            Property(x => x.ProdutoId)
                .HasColumnName(Field.Estoque.ProdutoId)
                .IsOptional();

            Property(x => x.Observacao)
                .HasColumnName(Field.Estoque.Observacao)
                .IsOptional();

            // Cascade is off, so deleting a company that still has stocks fails at the foreign key
            // until those stocks are removed.
            HasRequired(x => x.Empresa)
                .WithMany(x => x.Estoques)
                .HasForeignKey(x => x.EmpresaId)
                .WillCascadeOnDelete(false);

            // ProdutoId is optional, so a stock may have no product. When it is set, the stock
            // appears in that product's EstoqueCombustivel collection.
            HasOptional(x => x.Produto)
                .WithMany(x => x.EstoqueCombustivel)
                .HasForeignKey(x=> x.ProdutoId)
                .WillCascadeOnDelete(false);
        }
    }
}
