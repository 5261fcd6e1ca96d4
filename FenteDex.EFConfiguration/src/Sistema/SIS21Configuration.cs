/*
 * Maps SignalR connection records to sis21_conexoes_signalr, keyed by a string id, with
 * non-Unicode client id and type columns.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    public class SIS21Configuration : EntityTypeConfiguration<ConexaoSignalR>
    {
        public SIS21Configuration()
        {
            ToTable("sis21_conexoes_signalr");
            HasKey(x => x.Id);

            // The database does not generate a string key, so Id must be set to at most 40
            // characters before insert.
            Property(x => x.Id).HasColumnName("sis21_id").IsRequired().HasMaxLength(40);
            Property(x => x.ClienteId).HasColumnName("sis21_clienteid").IsRequired().IsUnicode(false).HasMaxLength(45);
            Property(x => x.ClienteTipo).HasColumnName("sis21_clientetipo").IsRequired().IsUnicode(false).HasMaxLength(3);
            Property(x => x.DataAdd).HasColumnName("sis21_dataadd").IsRequired();
        }
    }
}
