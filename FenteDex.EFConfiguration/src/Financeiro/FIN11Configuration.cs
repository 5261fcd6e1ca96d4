/*
 * Maps CondicaoDePagamento onto fin11_condicoesdepagamento with an identity key and plain columns.
 * It declares no relationships or extra indexes.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Financeiro;

namespace FenteDex.EFConfiguration.Financeiro
{
    public class FIN11Configuration : EntityTypeConfiguration<CondicaoDePagamento>
    {
        public FIN11Configuration()
        {
            ToTable("fin11_condicoesdepagamento");

            HasKey(x => x.Id);

            // The database assigns fin11_id on insert, and EF reads it back into Id.
            Property(x => x.Id).HasColumnName("fin11_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.Diario).HasColumnName("fin11_diario").IsRequired();
            // DiaSemana is the only nullable column here. Nome is the only other column with a
            // length limit.
            Property(x => x.DiaSemana).HasColumnName("fin11_diasemana").HasMaxLength(100).IsOptional();
            Property(x => x.IntervaloEntreParcelas).HasColumnName("fin11_intervaloentreparcelas").IsRequired();
            Property(x => x.Nome).HasColumnName("fin11_nome").HasMaxLength(100).IsRequired();
            Property(x => x.PrimeiraParcela).HasColumnName("fin11_primeiraparcela").IsRequired();
            Property(x => x.QuantidadeParcelas).HasColumnName("fin11_quantidadeparcelas").IsRequired();
            Property(x => x.VendasAte).HasColumnName("fin11_vendasate").IsRequired();
            Property(x => x.Sistema).HasColumnName("fin11_sistema").IsRequired();
        }
    }
}
