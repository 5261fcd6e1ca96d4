/*
 * Maps the Recurso entity onto sis01_recursos, including a self-reference in which a row points to
 * its parent row through sis01_recursoid. Three in-memory properties are kept out of the schema,
 * the application supplies the key, and the other columns carry required flags and maximum
 * lengths. The relationship at the end ties RecursoId, ParentRecurso and Recursos together, so EF
 * keeps the foreign key and both navigation properties in step when either side changes.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Sistema;

namespace FenteDex.EFConfiguration.Sistema
{
    /// <summary>
    /// Configuração do Entity Framework para a tabela sis01_recursos
    /// </summary>
    public class SIS01Configuration : EntityTypeConfiguration<Recurso>
    {
        public SIS01Configuration()
        {
            // Define o nome da tabela
            ToTable("sis01_recursos");

            // Define Id como chave primária (sem geração automática)
            HasKey(x => new { x.Id });

            // Ignora propriedades não persistidas
            Ignore(x => x.EmDesenvolvimento);
            // Favorito and VersaoApartir, like EmDesenvolvimento, get no column, so any value they
            // hold is lost when a Recurso is loaded again from the database.
            Ignore(x => x.Favorito);
            Ignore(x => x.VersaoApartir);

            // Configuração das colunas
            Property(x => x.Id)
                .HasColumnName("sis01_id")
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .IsRequired();

            Property(x => x.CorIconeStack)
                .HasColumnName("sis01_coriconestack")
                .HasMaxLength(100)
                .IsOptional();

            Property(x => x.DtkModeSDenied)
                .HasColumnName("sis01_dtkmodesdenied")
                .IsOptional();

            Property(x => x.Icone)
                .HasColumnName("sis01_icone")
                .HasMaxLength(100)
                .IsOptional();

            Property(x => x.IconeStack)
                .HasColumnName("sis01_iconeStack")
                .HasMaxLength(100)
                .IsOptional();

            Property(x => x.Ordem)
                .HasColumnName("sis01_ordem")
                .IsRequired();

            Property(x => x.PermiteLoginSecundario)
                .HasColumnName("sis01_permiteloginsecundario")
                .IsRequired();

            // A null RecursoId marks a row with no parent. A non-null value must match an existing
            // sis01_id because of the foreign key configured at the end of the constructor.
            Property(x => x.RecursoId)
                .HasColumnName("sis01_recursoid")
                .IsOptional();

            Property(x => x.ReportPath)
                .HasColumnName("sis01_reportpath")
                .HasMaxLength(200)
                .IsOptional();

            Property(x => x.SomenteElectron)
                .HasColumnName("sis01_somenteelectron")
                .IsRequired();

            Property(x => x.SomenteHolding)
                .HasColumnName("sis01_somenteholding")
                .IsRequired();

            Property(x => x.SomentePostoCombustivel)
                .HasColumnName("sis01_somentepostocombustivel")
                .IsRequired();

            Property(x => x.SomenteRoot)
                .HasColumnName("sis01_somenteroot")
                .IsRequired();

            // Tipo, Titulo and Url are all required, so saving a Recurso with any of them null
            // fails. Tipo allows up to 15 characters and Url up to 300.
            Property(x => x.Tipo)
                .HasColumnName("sis01_tipo")
                .HasMaxLength(15)
                .IsRequired();

            Property(x => x.Titulo)
                .HasColumnName("sis01_titulo")
                .HasMaxLength(100)
                .IsRequired();

            Property(x => x.Url)
                .HasColumnName("sis01_url")
                .HasMaxLength(300)
                .IsRequired();

            // Because cascade delete is off, deleting a parent never deletes its children. The
            // delete succeeds only once no row still refers to it through sis01_recursoid.
            HasOptional(e => e.ParentRecurso)
                    .WithMany(e => e.Recursos)
                    .HasForeignKey(e => e.RecursoId)
                    .WillCascadeOnDelete(false);
        }
    }
}
