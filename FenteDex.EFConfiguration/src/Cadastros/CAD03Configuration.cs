/*
 * Maps the Telefone entity to the cad03_telefones table. It sets the identity key, the column
 * names and the limits. It links each phone to a required Tipo whose Telefones collection lists
 * them. TipoDescricao is ignored and has no column.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Cadastros;

namespace FenteDex.EFConfiguration.Cadastros
{
    public class CAD03Configuration : EntityTypeConfiguration<Telefone>
    {
        public CAD03Configuration()
        {
            //Configurações das Tabelas:
            ToTable("cad03_telefones");
            //Definição das PKs:
            HasKey(x => x.Id);
            //Propriedades não mapeadas
            Ignore(x => x.TipoDescricao);
            //Configurações das colunas:
            Property(x => x.Id).HasColumnName("cad03_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            Property(x => x.Contato).HasColumnName("cad03_contato").HasMaxLength(100);
            // EntidadeId is required and supplied by the application, but no relationship is
            // configured for it here.
            Property(x => x.EntidadeId).HasColumnName("ent01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.Numero).HasColumnName("cad03_numero").HasMaxLength(15);
            Property(x => x.Principal).HasColumnName("cad03_principal").IsRequired();
            // TipoId is a string key of up to five characters that points at Tipo. With cascade
            // off, deleting a Tipo that still has phones fails instead of removing them.
            Property(x => x.TipoId).HasColumnName("tip03_id").HasMaxLength(5).IsRequired();
            Property(x => x.Whatsapp).HasColumnName("cad03_whatsapp").IsRequired();
            //Relacionamentos:
            HasRequired(c => c.Tipo).WithMany(t => t.Telefones).HasForeignKey(c => c.TipoId).WillCascadeOnDelete(false);
        }
    }
}
