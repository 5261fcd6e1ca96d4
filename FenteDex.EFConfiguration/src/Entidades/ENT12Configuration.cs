/*
 * Maps NominalEndereco onto table ent12_nominaisenderecos using Entity Framework 6 fluent
 * configuration, which is applied when the model is built. The address shares its primary key with
 * its Nominal owner. For that reason the key column carries the ent10 prefix and the database
 * never generates it. Four properties get no column, and the city link is required but has no
 * cascade delete.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Entidades;

namespace FenteDex.EFConfiguration.Entidades
{
    public class ENT12Configuration : EntityTypeConfiguration<NominalEndereco>
    {
        public ENT12Configuration()
        {
            this.ToTable("ent12_nominaisenderecos");
            this.HasKey(x => x.Id);

            this.Ignore(x => x.CidadeNome);
            this.Ignore(x => x.Descricao);
            this.Ignore(x => x.EstadoId);
            this.Ignore(x => x.EstadoSigla);

            // Id must be set to the owning Nominal's Id before insert, because the one-to-one
            // mapping below makes this column both the key and the foreign key.
            this.Property(x => x.Id).HasColumnName("ent10_id").HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).IsRequired();
            this.Property(x => x.Bairro).HasColumnName("ent12_bairro").HasMaxLength(60).IsRequired();
            this.Property(x => x.Cep).HasColumnName("ent12_cep").HasMaxLength(8);
            this.Property(x => x.CidadeId).HasColumnName("aux02_id");
            this.Property(x => x.Complemento).HasColumnName("ent12_complemento").HasMaxLength(60);
            this.Property(x => x.InscricaoEstadual).HasColumnName("ent12_ie").HasMaxLength(40).IsOptional();
            this.Property(x => x.InscricaoMunicipal).HasColumnName("ent12_im").HasMaxLength(40).IsOptional();
            this.Property(x => x.Logradouro).HasColumnName("ent12_logradouro").HasMaxLength(60).IsRequired();
            this.Property(x => x.Lote).HasColumnName("ent12_lote").HasMaxLength(8);
            this.Property(x => x.Numero).HasColumnName("ent12_numero").HasMaxLength(60);
            this.Property(x => x.Quadra).HasColumnName("ent12_quadra").HasMaxLength(8);

            this.HasRequired(x => x.Cidade).WithMany().HasForeignKey(c => c.CidadeId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.Nominal).WithOptional(x => x.Endereco).WillCascadeOnDelete();
        }
    }
}
