/*
 * Maps the FinanceiroNegociacao entity to the fin19_negociacoes table for Entity Framework
 * code-first, giving each property its column name, length limit and nullability. ClienteId and
 * DocumentoFinanceiroNome get no column. Three foreign keys tie each row to a required document
 * record, an optional fin10 record and an optional checking user.
 */
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.ComponentModel.DataAnnotations.Schema;

using FenteDex.BaseModels.Financeiro;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN19Configuration : EntityTypeConfiguration<FinanceiroNegociacao>
    {
        public FIN19Configuration()
        {
            ToTable("fin19_negociacoes");

            // The anonymous type wraps one property, so the key is the single identity column
            // fin19_id; adding members here would make it composite.
            HasKey(x => new { x.NegociacaoId });

            // Ignored properties are never saved or loaded through this mapping, so any value they
            // hold must be set elsewhere.
            Ignore(x => x.ClienteId);

            Ignore(x => x.DocumentoFinanceiroNome);

            Property(x => x.NegociacaoId).HasColumnName("fin19_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.CheckData).HasColumnName("fin19_conferenciadata").IsOptional();
            Property(x => x.CheckUsuario).HasColumnName("seg02_conferenciausuario").IsOptional();
            // The value is capped at 3 characters and also serves as the foreign key of the
            // required DocumentoFinanceiro link below.
            Property(x => x.DocumentoFinanceiroId).HasColumnName("aux10_id").HasMaxLength(3).IsRequired();
            Property(x => x.DocumentoFinanceiroInfoId).HasColumnName("fin10_id").IsOptional();
            Property(x => x.DtkId).HasColumnName("fin19_dtkid").HasMaxLength(100).IsOptional();
            Property(x => x.ImprimeRecibo).HasColumnName("fin19_imprimerecibo").IsRequired();
            Property(x => x.Tipo).HasColumnName("fin19_tipo").HasMaxLength(1).IsOptional();
            Property(x => x.Valor).HasColumnName("fin19_valor").HasTotalPrecision(2).IsRequired();

            // With cascade off, a document still referenced by a negotiation cannot be deleted
            // until those rows are removed or repointed.
            HasRequired(x => x.DocumentoFinanceiro).WithMany().HasForeignKey(x => x.DocumentoFinanceiroId).WillCascadeOnDelete(false);
            // Deleting the linked fin10 row deletes the negotiation; deleting the checking user
            // does not.
            HasOptional(x => x.DocumentoFinanceiroInfo).WithMany().HasForeignKey(x => x.DocumentoFinanceiroInfoId).WillCascadeOnDelete(true);
            HasOptional(x => x.UsuarioConferencia).WithMany().HasForeignKey(x => x.CheckUsuario).WillCascadeOnDelete(false);
        }
    }
}
