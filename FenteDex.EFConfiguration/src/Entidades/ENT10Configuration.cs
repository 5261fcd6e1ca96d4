/*
 * Maps the Nominal entity onto the ent10_nominais table using Entity Framework 6 fluent
 * configuration: its key, an extra unique index, unmapped members, column names and lengths, and
 * optional links to an entity and a dependent.
 */
using FenteDex.BaseModels.Entidades;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Entidades
{
    public class ENT10Configuration : EntityTypeConfiguration<Nominal>
    {
        public ENT10Configuration()
        {
            ToTable("ent10_nominais");

            HasKey(x => x.Id);
            // Unique index over the key plus the owning entity column, created alongside the
            // primary key.
            HasIndex(x => new { x.Id, x.EntidadeId }).IsUnique();

            // These six members have no column, so EF neither stores nor loads them, and after a
            // query they keep whatever values the class gives them.
            Ignore(x => x.Enderecos);
            Ignore(x => x.ExigirNotificacaoVendaNoEmail);
            Ignore(x => x.ExigirNotificacaoFaturaNoEmail);
            Ignore(x => x.ForcarIdentificacaoVeiculoVendas);
            Ignore(x => x.KMAnterior);
            Ignore(x => x.KmPorLitro);


            Property(x => x.Id).HasColumnName("ent10_id").IsRequired();
            Property(x => x.AliquotaIRRF_DerivComb).HasColumnName("ent10_aliquotairrf_derivcomb").IsOptional();
            Property(x => x.AliquotaIRRF_Outros).HasColumnName("ent10_aliquotairrf_outros").IsOptional();
            Property(x => x.Carro).HasColumnName("ent10_carro").HasMaxLength(50).IsOptional();
            Property(x => x.Codigo).HasColumnName("ent10_codigo").HasMaxLength(14).IsOptional();
            Property(x => x.DependenteId).HasColumnName("ent05_id").IsOptional();
            Property(x => x.Email).HasColumnName("ent10_email").HasMaxLength(65).IsOptional();
            Property(x => x.EntidadeId).HasColumnName("ent01_id").IsOptional();
            Property(x => x.KM).HasColumnName("ent10_km").IsOptional();
            Property(x => x.Motorista).HasColumnName("ent10_motorista").HasMaxLength(40).IsOptional();
            Property(x => x.Nome).HasColumnName("ent10_nome").HasMaxLength(60).IsOptional();
            Property(x => x.Placa).HasColumnName("ent10_placa").HasMaxLength(10).IsOptional();
            // This flag is the only required IRRF setting; the rates and values stay nullable, so
            // a row can carry the flag without any amounts.
            Property(x => x.RecolheIrrf).HasColumnName("ent10_recolheirrf").IsRequired();
            Property(x => x.Telefone).HasColumnName("ent10_telefone").HasMaxLength(15).IsOptional();
            Property(x => x.ValorIRRF_DerivComb).HasColumnName("ent10_valorirrf_derivcomb").IsOptional();
            Property(x => x.ValorIRRF_Outros).HasColumnName("ent10_valorirrf_outros").IsOptional();

            // Cascade is off on both links, so deleting the dependent or the entity does not
            // delete the nominal rows that reference it.
            HasOptional(x => x.Dependente).WithMany().HasForeignKey(x => x.DependenteId).WillCascadeOnDelete(false);
            HasOptional(x => x.Entidade).WithMany().HasForeignKey(x => x.EntidadeId).WillCascadeOnDelete(false);
        }
    }
}
