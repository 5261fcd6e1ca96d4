/*
 * Maps a pump's seal records to cmb11_lacresutilizados. The applied seal number and date are
 * required, and the replacement number and date are optional. Each row links to a required pump, a
 * required user and an optional employee, and none of these links cascades on delete.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Combustiveis;

namespace FenteDex.EFConfiguration.Combustiveis
{
    public class CMB11Configuration : EntityTypeConfiguration<LacreBombaUtilizado>
    {
        public CMB11Configuration()
        {
            ToTable("cmb11_lacresutilizados");

            HasKey(x => x.Id);

            // Ignored, so EmpresaId has no column and is never written to or read from this table.
            Ignore(x => x.EmpresaId);

            Property(x => x.Id)
                .HasColumnName("cmb11_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity)
                .IsRequired();

            Property(x => x.BombaId)
                .HasColumnName("cmb01_id")
                .IsRequired();

            Property(x => x.DataAplicacaoDoLacre)
                .HasColumnName("cmb11_dataaplicacaodolacre")
                .IsRequired();

            Property(x => x.DataSubstituicaoDoLacre)
                .HasColumnName("cmb11_datasubstituicaodolacre")
                .IsOptional();

            Property(x => x.NumeroDoLacreAplicado)
                .HasColumnName("cmb11_numerodolacreaplicado")
                .HasMaxLength(20)
                .IsRequired();

            Property(x => x.NumeroDoLacreSubstituto)
                .HasColumnName("cmb11_numerodolacresubstituto")
                .HasMaxLength(20)
                .IsOptional();

            // Nullable, matching the HasOptional relationship below, so a record may have no
            // employee.
            Property(x => x.FuncionarioId)
                .HasColumnName("ent01_id")
                .IsOptional();

            Property(x => x.UsuarioId)
                .HasColumnName("seg02_id")
                .IsRequired();

            // The pump's LacreUtilizado collection is the inverse navigation. Without cascade, a
            // pump that has seal records cannot be deleted.
            HasRequired(x => x.Bomba)
                .WithMany(x => x.LacreUtilizado)
                .HasForeignKey(x => x.BombaId)
                .WillCascadeOnDelete(false);

            HasRequired(x => x.Usuario)
                .WithMany()
                .HasForeignKey(x => x.UsuarioId)
                .WillCascadeOnDelete(false);

            // An optional link whose key is stored in ent01_id; a null FuncionarioId leaves
            // Funcionario null.
            HasOptional(x => x.Funcionario)
                .WithMany()
                .HasForeignKey(x => x.FuncionarioId)
                .WillCascadeOnDelete(false);
        }
    }
}
