/*
 * Maps DashboardComponente to the sis12_dashboardcomponentes table, naming each column and marking
 * all six properties as required.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS12Configuration : EntityTypeConfiguration<DashboardComponente>
    {
        public SIS12Configuration()
        {
            ToTable("sis12_dashboardcomponentes");
            HasKey(x => x.Id);
            // HasMaxLength applies only to string or binary properties, so Id is a key of at most
            // seven characters or bytes with no database generation, and the application must
            // supply it.
            Property(x => x.Id).HasColumnName("sis12_id").HasMaxLength(7).IsRequired();
            Property(x => x.Descricao).HasColumnName("sis12_descricao").HasMaxLength(250).IsRequired();
            Property(x => x.Nome).HasColumnName("sis12_nome").HasMaxLength(250).IsRequired();
            Property(x => x.Imagem).HasColumnName("sis12_imagem").HasColumnType("varchar(max)").IsRequired();
            Property(x => x.TamanhoColuna).HasColumnName("sis12_tamanhocoluna").IsRequired();
            Property(x => x.TamanhoLinha).HasColumnName("sis12_tamanholinha").IsRequired();
        }
    }
}
