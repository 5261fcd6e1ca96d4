/*
 * Maps the link between a financial entry (Lancamento) and a title (Titulo) to table
 * rel17_fin03xfin04, keyed by the pair of their ids and storing a Valor and a SaldoRemanescente
 * for each link. The constructor sets every mapping rule, and EF reads them when it builds the
 * model. Several properties of the class are left out of the model, so only the two ids and the
 * two amounts reach the table.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    ///-------------------------------------------------------------------------------------------------
    /// <summary>
    ///     REL17 configuration. </summary>
    ///-------------------------------------------------------------------------------------------------
    public class REL17Configuration : EntityTypeConfiguration<REL17_FIN03XFIN04>
    {
        ///-------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Initializes a new instance of the REL17Configuration class. </summary>
        ///-------------------------------------------------------------------------------------------------
        public REL17Configuration()
        {
            ToTable("rel17_fin03xfin04");

            // A given entry and title can be linked only once, because the composite key rejects a
            // duplicate pair.
            HasKey(x => new { x.LancamentoId, x.TituloId });

            // Ignored properties get no column, so EF neither saves nor loads them, and any value
            // they hold must be set in code.
            Ignore(x => x.Autorizacao);
            Ignore(x => x.ContaId);
            Ignore(x => x.DataMovimento);
            Ignore(x => x.DataPagamento);
            Ignore(x => x.DataVencimento);
            Ignore(x => x.NSU);
            Ignore(x => x.Taxa);
            Ignore(x => x.ValorLiquido);

            // DatabaseGeneratedOption.None on both key parts means they are plain foreign-key
            // values that the caller must set before insert.
            Property(x => x.LancamentoId)
                .HasColumnName("fin04_id")
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)
                .IsRequired();

            Property(x => x.TituloId)
                .HasColumnName("fin03_id")
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)
                .IsRequired();

            Property(x => x.SaldoRemanescente)
                .HasColumnName("rel17_saldoremanescente")
                .HasTotalPrecision(2)
                .IsRequired();

            Property(x => x.Valor)
                .HasColumnName("rel17_valor")
                .HasTotalPrecision(2)
                .IsRequired();

            // Deleting an entry does not remove its links, so the database refuses that delete
            // while links remain. Deleting a title, configured below, removes its links with it.
            HasRequired(x => x.Lancamento)
                .WithMany(x => x.Titulos)
                .HasForeignKey(x => x.LancamentoId)
                .WillCascadeOnDelete(false);

            HasRequired(x => x.Titulo)
                .WithMany(x => x.Lancamentos)
                .HasForeignKey(x => x.TituloId)
                .WillCascadeOnDelete();
        }
    }
}
