/*
 * Maps the cargo of a CT-e information row as a one-to-one dependent that shares its parent's
 * primary key. Quantity, route and dangerous-goods rows point at it through their cte02_id
 * columns.
 */
using System.ComponentModel.DataAnnotations.Schema;

using System.Data.Entity.ModelConfiguration;

using FenteDex.BaseModels.ConhecimentoTransporte;

using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.ConhecimentoTransporte
{
    public class CTE02Configuration : EntityTypeConfiguration<CTeCarga>
    {
        public CTE02Configuration()
        {
            ToTable("cte02_cargas");

            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("cte01_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .IsRequired();

            Property(x => x.OutrasCaracteristicas)
                .HasColumnName("cte02_outrascaracteristicas")
                .HasMaxLength(30)
                .IsOptional();

            Property(x => x.ProdutoPredominante)
               .HasColumnName("cte02_produtopredominante")
               .HasMaxLength(60)
               .IsRequired();

            // RotaId is a plain text column; no relationship is configured for it.
            Property(x => x.RotaId)
                .HasColumnName("cte02_rotaid")
                .HasMaxLength(10)
                .IsOptional();

            Property(x => x.RotaDestino)
                .HasColumnName("cte02_rotadestino")
                .HasMaxLength(60)
                .IsOptional();

            Property(x => x.RotaOrigem)
                .HasColumnName("cte02_rotaorigem")
                .HasMaxLength(15)
                .IsOptional();


            Property(x => x.ValorAverbado)
               .HasColumnName("cte02_valoraverbado")
               .HasTotalPrecision(2)
               .IsRequired();

            Property(x => x.ValorCarga)
               .HasColumnName("cte02_valorcarga")
               .HasTotalPrecision(2)
               .IsRequired();


            // Unlike the child tables, cascade is on, so deleting an information row deletes its
            // cargo. The cargo's own children keep cascade off, so they still block that delete
            // while they exist.
            HasRequired(e => e.Informacao)
                    .WithRequiredDependent(e => e.Carga)
                    .WillCascadeOnDelete(true);
        }
    }
}
