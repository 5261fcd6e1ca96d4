/*
 * Maps DocumentoFinanceiro to table aux10_documentosfinanceiros. The table is mostly required flag
 * columns plus names and short codes. A row may also point at another row of the same table as its
 * grouping document.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;

namespace FenteDex.EFConfiguration.Auxiliares
{
    public class AUX10Configuration : EntityTypeConfiguration<DocumentoFinanceiro>
    {
        public AUX10Configuration()
        {
            ToTable("aux10_documentosfinanceiros");
            HasKey(x => x.Id);
            Property(x => x.Id).HasColumnName("aux10_id").IsRequired().HasMaxLength(3);
            Property(x => x.Descricao).HasColumnName("aux10_descricao").IsRequired().HasMaxLength(45);
            Property(x => x.Desativado).HasColumnName("aux10_desativado").IsRequired();
            Property(x => x.DetalharMovimento).HasColumnName("aux10_detalharmovimento").IsRequired();
            Property(x => x.GeraTituloFinanceiro).HasColumnName("aux10_geratitulofinanceiro").IsRequired();
            Property(x => x.ExigeAutorizacaoOffline).HasColumnName("aux10_exigeautorizacaooffline").IsRequired();
            Property(x => x.ExigeNegociacao).HasColumnName("aux10_exigenegociacao").IsRequired();
            // IdAgrupador is capped at 3 like Id because it holds the Id of another row in this
            // table, and null means the row has no grouping document.
            Property(x => x.IdAgrupador).HasColumnName("aux10_idagrupador").IsOptional().HasMaxLength(3);
            Property(x => x.ImprimeRecibo).HasColumnName("aux10_imprimerecibo").IsRequired();
            Property(x => x.JustificaCancelamento).HasColumnName("aux10_justificacancelamento").IsRequired();
            Property(x => x.MovimentaContaCorrente).HasColumnName("aux10_movimentacontacorrente").IsRequired();
            Property(x => x.Nome).HasColumnName("aux10_nome").IsRequired().HasMaxLength(45);
            Property(x => x.OcultarNaNegociacao).HasColumnName("aux10_ocultarnanegociacao").IsRequired();
            Property(x => x.PermitidoPDV).HasColumnName("aux10_permitidopdv").IsRequired();
            Property(x => x.PossuiComprovante).HasColumnName("aux10_possuicomprovante").IsRequired();
            // TipoBaixa may be null, while TipoPagamentoDFe is required, so every row must carry a
            // payment type code of up to 2 characters.
            Property(x => x.TipoBaixa).HasColumnName("aux10_tipobaixa").IsOptional().HasMaxLength(3);
            Property(x => x.TipoPagamentoDFe).HasColumnName("aux10_tipopagamentodfe").IsRequired().HasMaxLength(2);

            // This is a self-reference from IdAgrupador to this table's own key, with no inverse
            // collection. Cascade is off, so the database foreign key rejects deleting a row that
            // other rows still reference through IdAgrupador, rather than deleting the grouped
            // rows.
            HasOptional(x => x.DocumentoFinanceiroAgrupador).WithMany().HasForeignKey(x => x.IdAgrupador).WillCascadeOnDelete(false);
        }
    }
}
