using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.BaseModels.Tipos;

namespace FenteDex.EFConfiguration.Tipos
{
    /// <summary>
    /// Maps TPProduto to table tip04_produtos and links each product to an optional
    /// TPLancamentoCaixa.
    /// </summary>
    public class TIP04Configuration : EntityTypeConfiguration<TPProduto>
    {
        public TIP04Configuration()
        {
            ToTable("tip04_produtos");
            HasKey(x => new { x.Id });
            
            // With DatabaseGeneratedOption.None, the database generates no Id, so the application
            // must set Id before inserting.
            Property(x => x.Id).HasColumnName("tip04_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.Nome).HasColumnName("tip04_nome").HasMaxLength(35).IsRequired();
            Property(x => x.TipoLancamentoCaixa).HasColumnName("tip10_id").HasMaxLength(3).IsOptional();

            // WithMany() takes no argument, so TPLancamentoCaixa has no collection pointing back;
            // a null foreign key is allowed and deletes do not cascade.
            HasOptional(x => x.TPLancamentoCaixa).WithMany().HasForeignKey(x => x.TipoLancamentoCaixa).WillCascadeOnDelete(false);
        }
    }
}
