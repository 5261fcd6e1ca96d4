/*
 * Maps the Client entity onto sis03_clients, leaving PDVId out of the schema and giving every
 * mapped column a maximum length.
 */
using FenteDex.BaseModels.Sistema;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Sistema
{
    /// <summary>
    /// Configuração específica para a entidade Client.
    /// </summary>
    public class SIS03Configuration : EntityTypeConfiguration<Client>
    {
        public SIS03Configuration()
        {
            ToTable("sis03_clients");
            HasKey(x => new { x.Id });
            Ignore(x => x.PDVId);
            // Id is a string key of up to 45 characters with no generation option, so each client
            // needs its Id set before insert.
            Property(c => c.Id).HasColumnName("sis03_id").IsRequired().HasMaxLength(45);      
            Property(c => c.DtkStamp).HasColumnName("sis03_dtkstamp").IsOptional().HasMaxLength(40);
            Property(c => c.HostName).HasColumnName("sis03_hostname").IsRequired().HasMaxLength(100);
            Property(c => c.PrivateIP).HasColumnName("sis03_privateip").IsRequired().HasMaxLength(100);
            Property(c => c.PublicIP).HasColumnName("sis03_publicip").IsRequired().HasMaxLength(100);
            Property(c => c.SecurityString).HasColumnName("sis03_securitystring").IsOptional().HasMaxLength(1000);
            Property(c => c.Tipo).HasColumnName("sis03_tipo").IsOptional().HasMaxLength(1);
        }
    }
}
