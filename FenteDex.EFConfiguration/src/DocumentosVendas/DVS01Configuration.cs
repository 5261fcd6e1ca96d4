/*
 * Maps the sale-document header entity DVInformacao to the dvs01_informacoes table for Entity
 * Framework 6 code-first. The constructor runs when the configuration is registered with the model
 * builder. It declares the key, the properties kept out of the database, column names with lengths
 * and nullability, and then the foreign-key relationships. Foreign-key columns carry the prefix of
 * the table they point at, such as fin05_id or ent10_id, while the table's own columns use dvs01_.
 */
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.Entidades.Proxy;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.DocumentosVendas
{
    public class DVS01Configuration : EntityTypeConfiguration<DVInformacao>
    {
        public DVS01Configuration()
        {
            this.ToTable("dvs01_informacoes");
            this.HasKey(x => x.Id);

            // These six properties get no column, so EF neither loads nor stores them and anything
            // that needs them must fill them in after a query.
            this.Ignore(x => x.DFData);
            this.Ignore(x => x.EmpresaInfo);
            this.Ignore(x => x.UsuarioCancelamentoNome);
            this.Ignore(x => x.VendedorCodigo);
            this.Ignore(x => x.VendedorMatricula);
            this.Ignore(x => x.VendedorNome);

            this.Property(x => x.Id).HasColumnName("dvs01_id").IsRequired();
            this.Property(x => x.AlteradoManutencaoCaixa).HasColumnName("dvs01_alteradomanutencaocaixa").IsRequired();
            this.Property(x => x.CaixaId).HasColumnName("fin05_id").IsOptional();
            this.Property(x => x.Codigo).HasColumnName("dvs01_codigo").HasMaxLength(45).IsRequired();
            // The limit here comes from Length.DashStamp rather than a literal, so changing that
            // constant also changes this column's size.
            this.Property(x => x.DashStamp).HasColumnName("dvs01_dashstamp").HasMaxLength(Length.DashStamp).IsOptional();
            this.Property(x => x.DataHoraCancelamento).HasColumnName("dvs01_datacancelamento").IsOptional();
            this.Property(x => x.DataEntrega).HasColumnName("dvs01_dataentrega").IsOptional();
            this.Property(x => x.DataHoraMovimento).HasColumnName("dvs01_datahoramovimento").IsRequired();
            this.Property(x => x.DestinatarioId).HasColumnName("ent10_id").IsOptional();
            this.Property(x => x.DocumentoFiscalId).HasColumnName("dfe01_id").IsOptional();
            this.Property(x => x.DtkId).HasColumnName("dvs01_dtkid").HasMaxLength(100).IsOptional();
            this.Property(x => x.DtkStamp).HasColumnName("dvs01_dtkstamp").HasMaxLength(40).IsOptional();
            this.Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsRequired();
            this.Property(x => x.Entrega).HasColumnName("dvs01_entrega").IsRequired();
            this.Property(x => x.Observacoes).HasColumnName("dvs01_observacoes").HasMaxLength(800).IsOptional();
            this.Property(x => x.OrigemRegistro).HasColumnName("dvs01_origemregistro").HasMaxLength(200).IsOptional();
            this.Property(x => x.OperadorId).HasColumnName("ent01_operadorid").IsOptional();
            this.Property(x => x.PDVId).HasColumnName("cad05_id").IsOptional();
            // With neither IsRequired nor IsOptional, nullability follows EF's convention for the
            // property's type; for a string that makes the column nullable.
            this.Property(x => x.ProgramaFidelidade).HasColumnName("dvs01_programafidelidade").HasMaxLength(800);
            this.Property(x => x.Situacao).HasColumnName("dvs01_situacao").IsRequired();
            this.Property(x => x.Tipo).HasColumnName("dvs01_tipo").HasMaxLength(3).IsOptional();
            // This is a required text key capped at 7 characters, and it must equal the key of an
            // existing row through the Transacao relationship below.
            this.Property(x => x.TransacaoId).HasColumnName("sis06_id").IsRequired().HasMaxLength(7);
            this.Property(x => x.UsuarioId).HasColumnName("seg02_usuarioid").IsOptional();
            this.Property(x => x.UsuarioCancelamentoId).HasColumnName("seg02_usuariocancelamentoid").IsOptional();
            this.Property(x => x.VendedorId).HasColumnName("ent01_vendedorid").IsRequired();
            this.Property(x => x.Viagem).HasColumnName("dvs01_viagem").IsRequired();

            // Only this relationship names an inverse collection, so a caixa lists its sales in
            // DVInformacoes; the others use WithMany() and can be navigated from the sale side
            // only.
            this.HasOptional(x => x.CaixaVenda).WithMany(y => y.DVInformacoes).HasForeignKey(x => x.CaixaId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.Destinatario).WithMany().HasForeignKey(x => x.DestinatarioId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.DocumentoFiscal).WithMany().HasForeignKey(x => x.DocumentoFiscalId).WillCascadeOnDelete(false);
            // Cascade is off on every relationship here, so deleting a referenced company, seller,
            // transaction or other row never removes sales; for the three required links the
            // foreign-key values must exist when a sale is inserted.
            this.HasRequired(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.OperadorCaixa).WithMany().HasForeignKey(x => x.OperadorId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.Transacao).WithMany().HasForeignKey(x => x.TransacaoId).WillCascadeOnDelete(false);
            this.HasOptional(x => x.UsuarioCancelamento).WithMany().HasForeignKey(x => x.UsuarioCancelamentoId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.Vendedor).WithMany().HasForeignKey(x => x.VendedorId).WillCascadeOnDelete(false);
        }
    }

}//end namespace FenteDex.EFConfiguration.DocumentosVendas
