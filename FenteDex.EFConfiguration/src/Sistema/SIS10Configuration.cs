/*
 * Maps ParametroImportacaoCartao to the sis10_parametrosimportacaocartao table, giving each
 * property its column name and marking every mapped property as non-null. Most properties come in
 * pairs: a Coluna property and a matching property ending in Tamanho, whose column name follows
 * the same pattern with the suffix Tamanho. No relationships are configured, so the entity stands
 * alone in the model.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS10Configuration : EntityTypeConfiguration<ParametroImportacaoCartao>
    {
        public SIS10Configuration()
        {
            ToTable("sis10_parametrosimportacaocartao");
            HasKey(x => x.Id);
            // Identity lets the database assign Id on insert, and Entity Framework reads the
            // generated value back after SaveChanges, so a value set on a new entity is not
            // stored.
            Property(x => x.Id).HasColumnName("sis10_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            // None of the Coluna or Tamanho mappings set a length or column type, so their store
            // types follow the property types and provider conventions. A renamed mapping must
            // still match the existing column name exactly, including the mixed-case Tamanho
            // suffix.
            Property(x => x.ColunaCaptura).HasColumnName("sis10_colunacaptura").IsRequired();
            Property(x => x.ColunaCapturaTamanho).HasColumnName("sis10_colunacapturaTamanho").IsRequired();
            Property(x => x.ColunaCodEstabelecimento).HasColumnName("sis10_colunacodestabelecimento").IsRequired();
            Property(x => x.ColunaCodEstabelecimentoTamanho).HasColumnName("sis10_colunacodestabelecimentoTamanho").IsRequired();
            Property(x => x.ColunaDescricaoOperadora).HasColumnName("sis10_colunadescricaooperadora").IsRequired();
            Property(x => x.ColunaDescricaoOperadoraTamanho).HasColumnName("sis10_colunadescricaooperadoraTamanho").IsRequired();
            Property(x => x.ColunaDataPagamento).HasColumnName("sis10_colunadatapagamento").IsRequired();
            Property(x => x.ColunaDataPagamentoTamanho).HasColumnName("sis10_colunadatapagamentoTamanho").IsRequired();
            Property(x => x.ColunaDataVencimento).HasColumnName("sis10_colunadatavencimento").IsRequired();
            Property(x => x.ColunaDataVencimentoTamanho).HasColumnName("sis10_colunadatavencimentoTamanho").IsRequired();
            Property(x => x.ColunaDataVenda).HasColumnName("sis10_colunadatavenda").IsRequired();
            Property(x => x.ColunaDataVendaTamanho).HasColumnName("sis10_colunadatavendaTamanho").IsRequired();
            Property(x => x.ColunaNumeroAutorizacao).HasColumnName("sis10_colunanumeroautorizacao").IsRequired();
            Property(x => x.ColunaNumeroAutorizacaoTamanho).HasColumnName("sis10_colunanumeroautorizacaoTamanho").IsRequired();
            Property(x => x.ColunaNsu).HasColumnName("sis10_colunansu").IsRequired();
            Property(x => x.ColunaNsuTamanho).HasColumnName("sis10_colunansuTamanho").IsRequired();
            Property(x => x.ColunaParcela).HasColumnName("sis10_colunaparcela").IsRequired();
            Property(x => x.ColunaParcelaTamanho).HasColumnName("sis10_colunaparcelaTamanho").IsRequired();
            Property(x => x.ColunaTaxaEfetiva).HasColumnName("sis10_colunataxaefetiva").IsRequired();
            Property(x => x.ColunaTaxaEfetivaTamanho).HasColumnName("sis10_colunataxaefetivaTamanho").IsRequired();
            Property(x => x.ColunaValorBruto).HasColumnName("sis10_colunavalorbruto").IsRequired();
            Property(x => x.ColunaValorBrutoTamanho).HasColumnName("sis10_colunavalorbrutoTamanho").IsRequired();
            Property(x => x.ColunaValorLiquido).HasColumnName("sis10_colunavalorliquido").IsRequired();
            Property(x => x.ColunaValorLiquidoTamanho).HasColumnName("sis10_colunavalorliquidoTamanho").IsRequired();
            Property(x => x.ColunaQuantidadeParcela).HasColumnName("sis10_colunaquantidadeparcela").IsRequired();
            Property(x => x.ColunaQuantidadeParcelaTamanho).HasColumnName("sis10_colunaquantidadeparcelaTamanho").IsRequired();
            Property(x => x.ColunaTipo).HasColumnName("sis10_colunatipo").IsRequired();
            Property(x => x.ColunaTipoTamanho).HasColumnName("sis10_colunatipoTamanho").IsRequired();
            // Delimitador is limited to a single character, so a longer value fails Entity
            // Framework's length validation when saved.
            Property(x => x.Delimitador).HasColumnName("sis10_delimitador").HasMaxLength(1).IsRequired();
            // Desativado, LinhaInicio, QuebraParcela, Quitacao and TipoArquivo are required
            // settings of the import itself rather than column pairs, and none has a length or
            // type override.
            Property(x => x.Desativado).HasColumnName("sis10_desativado").IsRequired();
            // Descricao is capped at 60 characters, the only length limit on this table besides
            // Delimitador.
            Property(x => x.Descricao).HasColumnName("sis10_descricao").HasMaxLength(60).IsRequired();
            Property(x => x.LinhaInicio).HasColumnName("sis10_linhainicio").IsRequired();
            Property(x => x.QuebraParcela).HasColumnName("sis10_quebraparcela").IsRequired();
            Property(x => x.Quitacao).HasColumnName("sis10_quitacao").IsRequired();
            Property(x => x.TipoArquivo).HasColumnName("sis10_tipoarquivo").IsRequired();
        }
    }
}
