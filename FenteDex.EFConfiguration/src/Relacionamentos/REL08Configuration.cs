/*
 * Maps REL08_AUX10XENT01XSIS06 onto table rel08_aux10xent01xsis06. Each row holds the settings for
 * one financial document, company and transaction. The constructor sets the table, a three-part
 * key, required and optional columns with their lengths, and the three links. The links to the
 * company and the transaction cascade on delete, while the link to the document does not.
 */
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL08Configuration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<REL08_AUX10XENT01XSIS06>
    {
        public REL08Configuration()
        {
            this.ToTable(@"rel08_aux10xent01xsis06");
            // A given document, company and transaction can have only one row.
            this.HasKey(x => new
            {
                x.DocumentoFinanceiroId,
                x.EmpresaId,
                x.TransacaoId,
            });
            // DocumentoFinanceiroDescricao has no column. It is never read from or written to the
            // table, so any value it holds comes from code.
            this.Ignore(x => x.DocumentoFinanceiroDescricao);
            
            this.Property(x => x.DocumentoFinanceiroId)
                .HasColumnName("aux10_id")
                .HasMaxLength(3)
                .IsRequired();
            
            // With no database generation, EF sends the EmpresaId set in code when it inserts a
            // row, so the caller must fill it in first.
            this.Property(x => x.EmpresaId)
                .HasColumnName("ent01_id")
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)
                .IsRequired();
            
            this.Property(x => x.TransacaoId)
                .HasColumnName("sis06_id")
                .HasMaxLength(7)
                .IsRequired();
            
            // This optional one-character column may be null. In contrast, the four flags below
            // are required.
            this.Property(x => x.AcaoContaCorrente)
                .HasColumnName("rel08_acaocontacorrente")
                .HasMaxLength(1)
                .IsOptional();
            
            this.Property(x => x.ForcaEmissaoDFe)
                .HasColumnName("rel08_forcaemissaodfe")
                .IsRequired();
            
            this.Property(x => x.ForcaIdentificacaoCliente)
                .HasColumnName("rel08_forcaidentificacaocliente")
                .IsRequired();
            
            this.Property(x => x.PermiteTroco)
                .HasColumnName("rel08_permitetroco")
                .IsRequired();
            
            this.Property(x => x.PermitirTipoTroco)
                .HasColumnName("rel08_permitirtipotroco")
                .IsRequired();
            
            this.Property(x => x.RestricaoUsoConjunto)
                .HasColumnName("rel08_restricaousoconjunto")
                .IsRequired();
            
            this.Property(x => x.TipoBaixa)
                .HasColumnName("rel08_tipobaixa")
                .HasMaxLength(3)
                .IsOptional();
            
            this.Property(x => x.TipoTituloFinanceiro)
                .HasColumnName("rel08_tipotitulofinanceiro")
                .HasMaxLength(3)
                .IsOptional();
            

            // Cascade is off here, so a document still used by these rows cannot be deleted until
            // they are removed.
            this.HasRequired(x => x.DocumentoFinanceiro)
                .WithMany()
                .HasForeignKey(x => x.DocumentoFinanceiroId)
                .WillCascadeOnDelete(false);
            
            // Deleting a company also deletes its rows here.
            this.HasRequired(x => x.Empresa)
                .WithMany()
                .HasForeignKey(x => x.EmpresaId)
                .WillCascadeOnDelete(true);
            
            // Deleting a transaction removes its rows here, and the Parametros collection on the
            // transaction loads them.
            this.HasRequired(x => x.Transacao)
                .WithMany(x => x.Parametros)
                .HasForeignKey(x => x.TransacaoId)
                .WillCascadeOnDelete(true);
            
        }
    }
}
