/*
 * Maps Inadimplente to ent09_inadimplentes with a date, a required reason and a type, keyed by an
 * id that the caller supplies.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Entidades;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Entidades
{
    public class ENT09Configuration : EntityTypeConfiguration<Inadimplente>
    {
        public ENT09Configuration()
            : base()
        {
            ToTable("ent09_inadimplentes");

            HasKey(x => new { x.Id });

			#region Propriedades básicas

			// The key is stored as ent01_id and not generated, so Id must be set before insert,
			// and only one row can exist per id.
			Property(x => x.Id)
				.HasColumnName("ent01_id")
				.HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
				.IsRequired();

			Property(x => x.Data)
				.HasColumnName("ent09_data")
				.IsRequired();

			// Required non-Unicode text of unlimited length, so a null Motivo fails validation
			// when saving.
			Property(x => x.Motivo)
				.HasColumnName("ent09_motivo")
				.HasColumnType("varchar(max)")
				.IsRequired();

			Property(x => x.Tipo)
				.HasColumnName("ent09_tipo")
				.IsRequired();
			#endregion Propriedades básicas
		}
	}
}
