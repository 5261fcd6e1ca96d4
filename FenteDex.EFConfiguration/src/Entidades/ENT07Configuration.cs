/*
 * Maps Funcionario to ent07_funcionarios for Entity Framework 6. It covers the key and the job,
 * date, time, pay and flag columns, plus three links: a required one to a cargo whose Funcionarios
 * collection points back, and optional ones to a department and a user. The constructor lists
 * every mapped column with its nullability. Decimal precision for Comissao and Salario is set by
 * extension methods from the project's EF library.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Entidades
{
	public class ENT07Configuration : EntityTypeConfiguration<Funcionario>
    {
        public ENT07Configuration()
            : base()
        {
            ToTable("ent07_funcionarios");

            HasKey(x => new { x.Id });

			#region Propriedades básicas

			// The key is not generated by the database, so the caller must set Id before
			// inserting. It is stored under ent01_id, the column name the dependents and
			// references tables use for their entity id.
			Property(x => x.Id)
				.HasColumnName("ent01_id")
				.HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
				.IsRequired();

			Property(x => x.AlimentarValoresInformados)
				.HasColumnName("ent07_alimentarvaloresinformados")
				.IsRequired();

			Property(x => x.CargoId)
				.HasColumnName("cad08_id")
				.IsRequired();

			Property(x => x.CofreId)
				.HasColumnName("ent07_cofreid")
				.IsOptional();

			// The HasPercentualPrecision extension sets the precision, and the column may be null.
			Property(x => x.Comissao)
				.HasColumnName("ent07_comissao")
				.HasPercentualPrecision()
				.IsOptional();

			Property(x => x.DataAdmissao)
				.HasColumnName("ent07_dataadmissao")
				.IsRequired();

			// DataCadastro and DataAdmissao must always be set, while DataUltimaVenda and
			// DataDemissao may stay null until a value is given.
			Property(x => x.DataCadastro)
				.HasColumnName("ent07_datacadastro")
				.IsRequired();

			Property(x => x.DataUltimaVenda)
				.HasColumnName("ent07_dataultimavenda")
				.IsOptional();

			Property(x => x.DataDemissao)
				.HasColumnName("ent07_datademissao")
				.IsOptional();

			Property(x => x.DepartamentoId)
				.HasColumnName("cad09_departamentoid")
				.IsOptional();

			Property(x => x.EmpresaId)
				.HasColumnName("ent01_empresaid")
				.IsOptional();

			Property(x => x.HorarioInicio)
				.HasColumnName("ent07_horarioinicio")
				.IsRequired();

			Property(x => x.HorarioFim)
				.HasColumnName("ent07_horariofim")
				.IsRequired();

			Property(x => x.NumeroPonto)
				.HasColumnName("ent07_numeroponto")
				.IsOptional();

			Property(x => x.NumeroRegistro)
				.HasColumnName("ent07_numeroregistro")
				.IsOptional();

			Property(x => x.OperadorCaixa)
				.HasColumnName("ent07_operadorcaixa")
				.IsRequired();

			Property(x => x.OperadorCaixaTesouraria)
				.HasColumnName("ent07_operadorcaixatesouraria")
				.IsRequired();

			Property(x => x.PossuiUsuario)
				.HasColumnName("ent07_possuiusuario")
				.IsRequired();

			// This uses the same HasTotalPrecision(2) extension call as ValorLimite in the
			// dependents table, and a value is required.
			Property(x => x.Salario)
				.HasColumnName("ent07_salario")
				.HasTotalPrecision(2)
				.IsRequired();

			Property(x => x.Senha)
				.HasColumnName("ent07_senha")
				.HasMaxLength(45)
				.IsOptional();

			Property(x => x.SenhaHash)
				.HasColumnName("ent07_senhahash")
				.HasMaxLength(255)
				.IsOptional();

			// Nullable foreign key of the Usuario link below, stored as seg02_id.
			Property(x => x.UsuarioId)
				.HasColumnName("seg02_id")
				.IsOptional();

			Property(x => x.Vendedor)
				.HasColumnName("ent07_vendedor")
				.IsRequired();
			#endregion Propriedades básicas

			#region Tabelas de referência

			// Because the link is required, CargoId must reference an existing cargo. Cascade is
			// off, so deleting a cargo does not delete its employees.
			HasRequired(x => x.Cargo)
				.WithMany(x => x.Funcionarios)
				.HasForeignKey(x => x.CargoId)
				.WillCascadeOnDelete(false);

			// WithMany() with no argument means Departamento has no collection pointing back to
			// employees.
			HasOptional(x => x.Departamento)
				.WithMany()
				.HasForeignKey(x => x.DepartamentoId)
				.WillCascadeOnDelete(false);

			// The user link is optional, so an employee without a user keeps UsuarioId null.
			HasOptional(e => e.Usuario)
				.WithMany()
				.HasForeignKey(x => x.UsuarioId)
				.WillCascadeOnDelete(false);


			#endregion Tabelas de referência
		}
	}
}
