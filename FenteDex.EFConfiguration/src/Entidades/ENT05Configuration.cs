/*
 * Maps the Dependente type onto the ent05_dependentes table for Entity Framework 6. It sets each
 * mapped property's column name, length limit and nullability, leaves four properties out of the
 * table, and links each row to an optional card record. Entity Framework reads these settings when
 * it builds the model, once this configuration has been added to the model builder.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.BaseModels.Entidades;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Entidades
{
    public class ENT05Configuration : EntityTypeConfiguration<Dependente>
    {
        public ENT05Configuration()
            : base()
        {
            ToTable("ent05_dependentes");

            // A one-member anonymous type gives a single-column key, the same as HasKey(x =>
            // x.Id).
            HasKey(x => new { x.Id });

			#region Ignora Campos não utilizados

			// Ignored properties get no column, so values set on them are neither saved nor
			// loaded.
			Ignore(x => x.Descricao);

			Ignore(x => x.Identificacao);

			Ignore(x => x.MatriculaView);

			Ignore(x => x.TipoNome);

			#endregion Ignora Campos não utilizados


			#region Propriedades básicas

			// Identity means the database assigns the id on insert, and Entity Framework copies it
			// back into Id after SaveChanges.
			Property(x => x.Id)
				.HasColumnName("ent05_id")
				.HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
				.IsRequired();

			Property(x => x.CpfCnpj)
				.HasColumnName("ent05_cpfcnpj")
				.HasMaxLength(14)
				.IsOptional();

			Property(x => x.EntidadeId)
				.HasColumnName("ent01_id")
				.IsRequired();

			Property(x => x.IE)
				.HasColumnName("ent05_ie")
				.HasMaxLength(14)
				.IsOptional();

			Property(x => x.Matricula)
				.HasColumnName("ent05_matricula")
				.HasMaxLength(2)
				.IsOptional();

			Property(x => x.Nome)
				.HasColumnName("ent05_nome")
				.HasMaxLength(100)
				.IsOptional();

			// This is the foreign key of the CartaoIdent link below, kept as text of at most 20
			// characters. Because it is optional, a dependent can be saved with no card.
			Property(x => x.CartaoIdentfId)
				.HasColumnName("cmb03_id")
				.HasMaxLength(20)
				.IsOptional();

			Property(x => x.Tipo)
				.HasColumnName("ent05_tipo")
				.HasMaxLength(1)
				.IsRequired();

			Property(x => x.ValorLimite)
				.HasColumnName("ent05_valorlimite")
				.HasTotalPrecision(2)
				.IsRequired();

			Property(x => x.VeiculoCor)
				.HasColumnName("ent05_veiculocor")
				.HasMaxLength(15)
				.IsOptional();

			Property(x => x.VeiculoMarca)
				.HasColumnName("ent05_veiculomarca")
				.HasMaxLength(30)
				.IsOptional();

			Property(x => x.VeiculoModelo)
				.HasColumnName("ent05_veiculomodelo")
				.HasMaxLength(20)
				.IsOptional();

			Property(x => x.VeiculoPlaca)
				.HasColumnName("ent05_veiculoplaca")
				.HasMaxLength(8)
				.IsOptional();
			#endregion Propriedades básicas

			#region Tabelas de referência

			// Cascade is off, so deleting a card row does not delete its dependents. Dependentes
			// is the collection on the card side that points back to these rows.
			HasOptional(x => x.CartaoIdent)
				 .WithMany(x => x.Dependentes)
				 .HasForeignKey(x => x.CartaoIdentfId)
				 .WillCascadeOnDelete(false);


			#endregion Tabelas de referência
		}
	}
}
