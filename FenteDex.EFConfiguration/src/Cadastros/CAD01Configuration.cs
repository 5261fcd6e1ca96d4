/*
 * Maps UnidadeDeMedida to table cad01_unidadesdemedida, naming each column and marking all four
 * mapped properties required. Id takes a maximum length, so it is not database-generated and each
 * row's key must be set before insert.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Cadastros;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Cadastros
{
    /// <summary>
    /// EntityTypeConfiguration - CAD01_UNIDADESDEMEDIDA
    /// </summary>

    public class CAD01Configuration : EntityTypeConfiguration<UnidadeDeMedida>
    {
        public CAD01Configuration()
        {
            ToTable("cad01_unidadesdemedida");

            //Primary Key
            HasKey(x => x.Id);

            //Fields
            Property(x => x.Id).HasColumnName("cad01_id").HasMaxLength(6).IsRequired();
            Property(x => x.Desativado).HasColumnName("cad01_desativado").IsRequired();
            // Descricao is capped at 25 characters in the column, and Sistema and Desativado can
            // never be null.
            Property(x => x.Descricao).HasColumnName("cad01_descricao").HasMaxLength(25).IsRequired();
            Property(x => x.Sistema).HasColumnName("cad01_sistema").IsRequired();
        }
    }
}
