using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Financeiro;

namespace FenteDex.EFConfiguration.Financeiro
{
    /// <summary>
    /// Maps the freight voucher calculation header onto fin13_calculosvalesfretes, the table and
    /// columns its repository queries; its movements (FIN22) point to it through
    /// fin13_calculovalefreteid and go away with it.
    /// </summary>
    public class FIN21Configuration : EntityTypeConfiguration<CalculoValeFrete>
    {
        public FIN21Configuration()
        {
            ToTable("fin13_calculosvalesfretes");
            HasKey(x => x.Id);

            Property(x => x.Id).HasColumnName("fin13_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsRequired();
            Property(x => x.DataHoraOperacao).HasColumnName("fin13_datahoraoperacao").IsRequired();
            Property(x => x.DataHoraValidacao).HasColumnName("fin13_datahoravalidacao").IsRequired();
            Property(x => x.MensagemParaOperador).HasColumnName("fin13_mensagemparaoperador").HasMaxLength(500).IsOptional();
            Property(x => x.UsuarioId).HasColumnName("seg02_usuarioid").IsRequired();

            HasRequired(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
            HasRequired(x => x.Usuario).WithMany().HasForeignKey(x => x.UsuarioId).WillCascadeOnDelete(false);
            HasMany(x => x.CalculosValesFretesMovimentos).WithRequired(x => x.CalculoValeFrete).HasForeignKey(x => x.CalculoValeFreteId).WillCascadeOnDelete(true);
        }
    }
}
