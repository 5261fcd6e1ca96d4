/*
 * Registers TipoServidorEmail as a complex type and excludes Code and Name from mapping, so the
 * owning table stores neither.
 */
using FenteDex.BaseModels.CentralMensagens.Enums;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Enums
{
    public class TipoServidorEmailConfiguration : ComplexTypeConfiguration<TipoServidorEmail>
    {
        public TipoServidorEmailConfiguration()
        {
            Ignore(x => x.Code);
            Ignore(x => x.Name);
        }
    }
}
