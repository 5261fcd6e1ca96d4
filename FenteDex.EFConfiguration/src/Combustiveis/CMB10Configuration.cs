/*
 * Maps technical interventions on a nozzle to cmb10_intervencoestecnicas: an identity key, nozzle
 * and user foreign keys, document numbers sized as digit strings, initial and final encerrante
 * values and the measured volume with total precision, and two unbounded text columns. Both
 * relationships are required and neither cascades, so an intervention blocks deletion of its
 * nozzle and its user.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Combustiveis
{
    public class CMB10Configuration : EntityTypeConfiguration<IntervencaoTecnica>
    {
        public CMB10Configuration()
        {
            ToTable("cmb10_intervencoestecnicas");

            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("cmb10_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            Property(x => x.BicoId)
                .HasColumnName("cmb02_id")
                .IsRequired();

            // A CNPJ has 14 digits and a CPF has 11, so these columns hold unformatted numbers;
            // punctuated forms exceed the limit.
            Property(x => x.CNPJEmpresa)
                .HasColumnName("cmb10_cnpjempresa")
                .HasMaxLength(14)
                .IsRequired();

            Property(x => x.CPFTecnico)
                .HasColumnName("cmb10_cpftecnico")
                .HasMaxLength(11)
                .IsRequired();

            Property(x => x.Data)
                .HasColumnName("cmb10_data")
                .IsRequired();

            Property(x => x.EncerranteFinal)
                .HasColumnName("cmb10_encerrantefinal")
                .HasTotalPrecision()
                .IsRequired();

            Property(x => x.EncerranteInicial)
                .HasColumnName("cmb10_encerranteinicial")
                .HasTotalPrecision()
                .IsRequired();

            // The explicit varchar(max) type overrides EF's default string mapping and gives an
            // unbounded non-Unicode column; MedidasAdotadas below does the same.
            Property(x => x.Justificativa)
                .HasColumnName("cmb10_justificativa")
                .HasColumnType("varchar(max)")
                .IsRequired();

            Property(x => x.MedidasAdotadas)
                .HasColumnName("cmb10_medidasadotadas")
                .HasColumnType("varchar(max)")
                .IsRequired();

            Property(x => x.Motivo)
                .HasColumnName("cmb10_motivo")
                .HasMaxLength(50)
                .IsRequired();

            Property(x => x.NomeTecnico)
                .HasColumnName("cmb10_nometecnico")
                .HasMaxLength(30)
                .IsRequired();

            Property(x => x.NumeroIntervencao)
                .HasColumnName("cmb10_numerointervencao")
                .IsRequired();

            Property(x => x.UsuarioId)
                .HasColumnName("seg02_id")
                .IsRequired();

            Property(x => x.VolumeAferido)
                .HasColumnName("cmb10_volumeaferido")
                .HasTotalPrecision()
                .IsRequired();

            // The nozzle's IntervencaoTecnica collection is the inverse navigation. The
            // pump-to-nozzle cascade stops here because this key does not cascade, so deleting a
            // pump whose nozzles have interventions fails.
            HasRequired(x => x.Bico)
                .WithMany(x => x.IntervencaoTecnica)
                .HasForeignKey(x => x.BicoId)
                .WillCascadeOnDelete(false);

            // There is no inverse navigation on the user; seg02_id must reference an existing user
            // row.
            HasRequired(x => x.Usuario)
                .WithMany()
                .HasForeignKey(x => x.UsuarioId)
                .WillCascadeOnDelete(false);
        }
    }
}
