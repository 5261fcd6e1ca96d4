/*
 * Maps PDVParametro to the cad06_pdvparametros table. It defines a non-unique index over PDVId,
 * HorarioInicio and HorarioFim, in that order, so lookups by PDV and then by time range can use
 * it. Most flags are required booleans. An optional self-style link to a principal PDV goes
 * through PDVPrincipalId.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Cadastros;

namespace FenteDex.EFConfiguration.Cadastros
{
    public class CAD06Configuration : EntityTypeConfiguration<PDVParametro>
    {
        public CAD06Configuration()
        {
            //Configurações das Tabelas:
            ToTable("cad06_pdvparametros");
            //Indexes:
            HasIndex(x => new { x.PDVId, x.HorarioInicio, x.HorarioFim });
            //Definição das PKs:
            HasKey(x => x.Id);
            //Configurações das colunas:
            Property(x => x.Id).HasColumnName("cad06_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.Desativado).HasColumnName("cad06_desativado").IsRequired();
            // The start and end times are stored as required strings of at most five characters,
            // so a longer value is rejected on save.
            Property(x => x.HorarioFim).HasColumnName("cad06_horariofim").HasMaxLength(5).IsRequired();
            Property(x => x.HorarioInicio).HasColumnName("cad06_horarioinicio").HasMaxLength(5).IsRequired();
            Property(x => x.Individualizado).HasColumnName("cad06_individualizado").IsRequired();
            // PDVId is the first index column and is supplied by the application, not generated.
            Property(x => x.PDVId).HasColumnName("cad05_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            // PDVPrincipalId is nullable, and null means no PDVPrincipal is linked. The
            // relationship has no inverse collection, and cascade delete is off, so deleting the
            // referenced row fails while parameters still point at it.
            Property(x => x.PDVPrincipalId).HasColumnName("cad05_principalid").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsOptional();
            Property(x => x.Principal).HasColumnName("cad06_principal").IsRequired();
            Property(x => x.PossuiCaixeiro).HasColumnName("cad06_possuicaixeiro").IsRequired();
            Property(x => x.RespeitarHorarioAbertura).HasColumnName("cad06_respeitarhorarioabertura").IsRequired();
            Property(x => x.RespeitarHorarioFechamento).HasColumnName("cad06_respeitarhorariofechamento").IsRequired();
            // Each of these flags is required, so the column cannot hold null.
            Property(x => x.SolicitarAuthClienteSemLimite).HasColumnName("cad06_solicitarauthclientesemlimite").IsRequired();
            //Relacionamentos:
            HasOptional(c => c.PDVPrincipal).WithMany().HasForeignKey(c => c.PDVPrincipalId).WillCascadeOnDelete(false);
        }
    }
}
