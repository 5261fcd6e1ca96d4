/*
 * Maps the job record entity to sis18_hangfirejobs, storing each job's queue, type, arguments,
 * invocation data and state. Each job links optionally to a company and to a transaction.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS18Configuration : EntityTypeConfiguration<HangFireJob>
    {
        public SIS18Configuration()
        {
            ToTable("sis18_hangfirejobs");

            // The anonymous type has a single member, so the key is just Id, which the database
            // assigns on insert.
            HasKey(x => new { x.Id });
            Property(x => x.Id).HasColumnName("sis18_id").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);
            Property(x => x.Argumentos).HasColumnName("sis18_arguments").HasColumnType("varchar(max)").IsRequired();
            Property(x => x.DadosInvocacao).HasColumnName("sis18_invocationdata").HasColumnType("varchar(max)").IsRequired();
            Property(x => x.DataCriacao).HasColumnName("sis18_datacriacao").IsRequired();
            Property(x => x.DataExecucao).HasColumnName("sis18_dataexecucao").IsOptional();
            Property(x => x.DataHangFire).HasColumnName("sis18_datahangfire").IsOptional();
            // DatabaseGeneratedOption.None makes EF send whatever EmpresaId holds. A null value
            // leaves the job without a company, since both this column and its relationship are
            // optional.
            Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).IsOptional();
            Property(x => x.Hash).HasColumnName("sis18_hash").HasMaxLength(64).IsOptional();
            Property(x => x.Origem).HasColumnName("sis06_id").HasMaxLength(7).IsOptional();
            Property(x => x.OrigemId).HasColumnName("sis18_origemid").HasMaxLength(68).IsOptional();
            Property(x => x.Queue).HasColumnName("sis18_queue").HasMaxLength(20).IsRequired();
            Property(x => x.State).HasColumnName("sis18_state").HasMaxLength(20).IsOptional();
            Property(x => x.StateReason).HasColumnName("sis18_statereason").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.Tipo).HasColumnName("sis18_tipo").HasMaxLength(60).IsRequired();

            // Both links are optional, so a job can exist without a company or a transaction. The
            // transaction foreign key is the string Origem, stored in sis06_id, and when set it
            // has to match an existing transaction key.
            HasOptional(e => e.Empresa).WithMany().HasForeignKey(e => e.EmpresaId).WillCascadeOnDelete(false);
            HasOptional(e => e.Transacao).WithMany().HasForeignKey(e => e.Origem).WillCascadeOnDelete(false);
        }
    }
}
