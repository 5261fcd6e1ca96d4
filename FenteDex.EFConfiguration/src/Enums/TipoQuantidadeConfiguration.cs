/*
 * Registers TipoQuantidade as a complex type whose Code and Name properties are ignored, so
 * neither is stored in any column.
 */
using FenteDex.BaseModels.Produtos.Enums.Brindes;
using System.Data.Entity.ModelConfiguration;

namespace FenteDex.EFConfiguration.Enums
{
    public class TipoQuantidadeConfiguration : ComplexTypeConfiguration<TipoQuantidade>
    {
        public TipoQuantidadeConfiguration()
        {
            Ignore(x => x.Code);
            Ignore(x => x.Name);
        }
    }
}
