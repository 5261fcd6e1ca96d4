/*
 * Maps TituloFinanceiroRemessa to the fin26_remessas table, giving each property its column name,
 * length limit and whether null is allowed. NumeroBoleto gets no column, the key is an identity
 * column, and no relationships are configured here.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

using FenteDex.BaseModels.Financeiro;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN26Configuration : EntityTypeConfiguration<TituloFinanceiroRemessa>
    {
        public FIN26Configuration()
        {
            ToTable("fin26_remessas");

            HasKey(x => x.Id);

            Ignore(x => x.NumeroBoleto);

            Property(x => x.Id).HasColumnName("fin26_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            // varchar(max) stores the whole file as non-Unicode text with no length cap; since
            // neither IsRequired nor IsOptional is set, nullability follows EF's convention for
            // the property type.
            Property(x => x.ArquivoRemessa).HasColumnName("fin26_arquivo").HasColumnType("varchar(max)");
            Property(x => x.Carteira).HasColumnName("fin26_carteira").HasMaxLength(10).IsOptional();
            Property(x => x.Cnab).HasColumnName("fin26_cnab").HasMaxLength(3).IsRequired();
            Property(x => x.Contrato).HasColumnName("fin26_contrato").HasMaxLength(20).IsOptional();
            Property(x => x.Convenio).HasColumnName("fin26_convenio").HasMaxLength(20).IsOptional();
            Property(x => x.DataEmissao).HasColumnName("fin26_dataemissao").IsRequired();
            Property(x => x.ConverterPercentualEmValor).HasColumnName("fin26_converterpercentualemvalor").IsRequired();
            Property(x => x.Nome).HasColumnName("fin26_nome").HasMaxLength(100).IsRequired();
            Property(x => x.Numero).HasColumnName("fin26_numero").HasMaxLength(20).IsRequired();
        }
    }
}
