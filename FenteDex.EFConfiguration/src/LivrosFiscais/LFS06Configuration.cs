/*
 * Maps the LMCTermoAF records to their table for Entity Framework 6, each tied to a company, a
 * product and a user. The key is generated by the database. The dates, order number, sheet numbers
 * and GalonagemMaxima are required. Distribuidoras, NumeroOrdemComplemento and Observacao are
 * optional, with maximum lengths from the shared Length constants. All three relationships are
 * one-way and turn cascading deletes off.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.EFLibrary.Extensions;
using FenteDex.BaseModels.LivrosFiscais;

namespace FenteDex.EFConfiguration.LivrosFiscais
{
    public class LFS06Configuration : EntityTypeConfiguration<LMCTermoAF>
    {
        /// <summary>
        /// Construtor Padrão do mapeamento
        /// </summary>
        public LFS06Configuration()
        {
            // Id is an identity column, so any value set before insert is replaced by the one the
            // database returns after SaveChanges.
            ToTable(TableName.LMCTermoAF);

            //--- Chave primária ---
            HasKey(e => e.Id);

            //--- Configuração das Propriedades --------------------------------------------
            //PADRÃO          --> Id
            Property(x => x.Id)
                .HasColumnName(Field.LMCTermoAF.Id)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            //--- Configuração dos demais campos ---
            Property(x => x.EmpresaId)
                .HasColumnName(Field.LMCTermoAF.EmpresaId)
                .IsRequired();

            Property(x => x.ProdutoId)
                .HasColumnName(Field.LMCTermoAF.ProdutoId)
                .IsRequired();

            Property(x => x.UsuarioId)
                .HasColumnName(Field.LMCTermoAF.UsuarioId)
                .IsRequired();

            Property(x => x.DataHoraSistema)
                .HasColumnName(Field.LMCTermoAF.DataHoraSistema)
                .IsRequired();

            Property(x => x.DataPrimeiroLancamento)
                .HasColumnName(Field.LMCTermoAF.DataPrimeiroLancamento)
                .IsRequired();

            Property(x => x.DataUltimoLancamento)
                .HasColumnName(Field.LMCTermoAF.DataUltimoLancamento)
                .IsRequired();

            Property(x => x.Distribuidoras)
                .HasColumnName(Field.LMCTermoAF.Distribuidoras)
                .HasMaxLength(Length.LMCTermoAF.Distribuidoras)
                .IsOptional();
            
            Property(x => x.GalonagemMaxima)
                .HasColumnName(Field.LMCTermoAF.GalonagemMaxima)
                .IsRequired();

            Property(x => x.NumeroOrdem)
                .HasColumnName(Field.LMCTermoAF.NumeroOrdem)
                .IsRequired();

            // NumeroOrdem is required, while its complement is an optional string capped by
            // Length.LMCTermoAF.NumeroOrdemComplemento.
            Property(x => x.NumeroOrdemComplemento)
                .HasColumnName(Field.LMCTermoAF.NumeroOrdemComplemento)
                .HasMaxLength(Length.LMCTermoAF.NumeroOrdemComplemento)
                .IsOptional();

            // NumeroFolhaInicial and NumeroFolhaFinal are both required. The mapping sets no order
            // between them, so any rule about the sheet range has to be kept by callers.
            Property(x => x.NumeroFolhaInicial)
                .HasColumnName(Field.LMCTermoAF.NumeroFolhaInicial)
                .IsRequired();

            Property(x => x.NumeroFolhaFinal)
                .HasColumnName(Field.LMCTermoAF.NumeroFolhaFinal)
                .IsRequired();

            Property(x => x.Observacao)
                .HasColumnName(Field.LMCTermoAF.Observacao)
                .HasMaxLength(Length.LMCTermoAF.Observacao)
                .IsOptional();

            //Relacionamentos
            HasRequired(x => x.Empresa)
                .WithMany()
                .HasForeignKey(x => x.EmpresaId)
                .WillCascadeOnDelete(false);

            // Like Empresa above, Produto and Usuario use WithMany() with no inverse collection
            // and no cascade. Deleting a product or user that a term still references fails until
            // that term is removed.
            HasRequired(x => x.Produto)
                .WithMany()
                .HasForeignKey(x => x.ProdutoId)
                .WillCascadeOnDelete(false);

            HasRequired(x => x.Usuario)
                .WithMany()
                .HasForeignKey(x => x.UsuarioId)
                .WillCascadeOnDelete(false);


        }
    }
}
