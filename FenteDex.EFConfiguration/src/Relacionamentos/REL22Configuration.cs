/*
 * Maps the link between a client and a client group to table rel22_clixgrp. The pair of ids is the
 * key, so each client appears in a given group only once.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Relacionamentos;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    ///-------------------------------------------------------------------------------------------------
    /// <summary>
    ///     REL22 configuration. </summary>
    ///-------------------------------------------------------------------------------------------------
    public class REL22Configuration : EntityTypeConfiguration<REL22_CLIxGRP>
    {
        ///-------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Initializes a new instance of the REL22Configuration class. </summary>
        ///-------------------------------------------------------------------------------------------------
        public REL22Configuration()
        {
            ToTable("rel22_clixgrp");

            HasKey(x => new { x.ClienteId, x.GrupoClienteId });
            
            // Both id columns take the ent01 prefix and are told apart only by the clienteid and
            // grupoclienteid suffixes.
            Property(x => x.ClienteId)
                .HasColumnName("ent01_clienteid")
                .IsRequired();

            Property(x => x.GrupoClienteId)
                .HasColumnName("ent01_grupoclienteid")
                .IsRequired();

            // Neither relation cascades, so a client or group that still has link rows cannot be
            // deleted until those rows are removed.
            HasRequired(x => x.Cliente)
                .WithMany(x => x.EMPxCLIxGRP_Clientes)
                .HasForeignKey(x => x.ClienteId)
                .WillCascadeOnDelete(false);

            HasRequired(x => x.GrupoCliente)
                .WithMany(x => x.EMPxCLIxGRP_Grupos)
                .HasForeignKey(x => x.GrupoClienteId)
                .WillCascadeOnDelete(false);
        }
    }
}
