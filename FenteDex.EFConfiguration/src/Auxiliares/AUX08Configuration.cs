/*
 * Maps the CST entity to table aux08_cst for Entity Framework 6. It gives each property a column
 * name, a required flag and a length, and it ties every row to a parent Tributo. The configuration
 * takes effect only once it is added to a model builder's configurations.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Auxiliares;

namespace FenteDex.EFConfiguration.Auxiliares
{
    public class AUX08Configuration : EntityTypeConfiguration<CST>
    {
        public AUX08Configuration()
        {
            ToTable("aux08_cst");
            // The key is composite with TributoId first, so an Id is unique only within one
            // Tributo, and the same Id may repeat under different TributoId values.
            HasKey(x => new { x.TributoId, x.Id });
            Property(x => x.Id).HasColumnName("aux08_id").IsRequired().HasMaxLength(3);
            Property(x => x.TributoId).HasColumnName("aux07_id").IsRequired().HasMaxLength(10);
            Property(x => x.Descricao).HasColumnName("aux08_descricao").IsRequired().HasMaxLength(200);
            Property(x => x.IndAjustCompet).HasColumnName("aux08_indajustcompet").IsRequired();
            Property(x => x.IndCredPresIBSZFM).HasColumnName("aux08_indcredpresibszfm").IsRequired();
            Property(x => x.IndDiferimento).HasColumnName("aux08_inddiferimento").IsRequired();
            Property(x => x.IndIBSCBS).HasColumnName("aux08_indibscbs").IsRequired();
            Property(x => x.IndIBSCBSMono).HasColumnName("aux08_indibscbsmono").IsRequired();
            Property(x => x.IndReducao).HasColumnName("aux08_indreducao").IsRequired();
            Property(x => x.IndRedutorBC).HasColumnName("aux08_indredutorbc").IsRequired();
            Property(x => x.IndTransfCredito).HasColumnName("aux08_instranscredito").IsRequired();
            Property(x => x.PossuiAliquota).HasColumnName("aux08_possuialiquota").IsRequired();
            Property(x => x.TipoOperacao).HasColumnName("aux08_tipooperacao").IsRequired().HasMaxLength(1);

            // The foreign key reuses the key column aux07_id, and Tributo gets no back-collection.
            // With cascade on, deleting a Tributo also deletes all its CST rows.
            HasRequired(i => i.Tributo).WithMany().HasForeignKey(i => i.TributoId).WillCascadeOnDelete(true);
        }
    }
}
