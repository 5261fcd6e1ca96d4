/*
 * Maps the commission campaign entity to the cad10_campanhascomissionamento table for Entity
 * Framework 6. It gives each property its column name, nullability and size, and links every
 * campaign to one required company.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Entidades;

namespace FenteDex.EFConfiguration.Cadastros
{
    public class CAD10Configuration : EntityTypeConfiguration<CampanhaComissionamento>
    {
        public CAD10Configuration()
        {
            ToTable("cad10_campanhascomissionamento");
            HasKey(x => x.Id);
            // The database assigns the key on insert, and EF reads it back into Id after
            // SaveChanges, so new campaigns are added with Id left unset.
            Property(x => x.Id).HasColumnName("cad10_id").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);

            Property(x => x.DataFinal).HasColumnName("cad10_datafinal").IsRequired();
            Property(x => x.DataInicial).HasColumnName("cad10_datainicial").IsRequired();
            Property(x => x.Descricao).HasColumnName("cad10_descricao").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.Desativado).HasColumnName("cad10_desativado").IsRequired();
            Property(x => x.DesativarCondicoes).HasColumnName("cad10_desativarcondicoes").IsRequired();
            Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsRequired();
            Property(x => x.Nome).HasColumnName("cad10_nome").HasMaxLength(50).IsRequired();
            Property(x => x.RetroagirMaiorTaxaComissao).HasColumnName("cad10_retroagirmaiortaxacomissao").IsRequired();
            Property(x => x.RetroagirVendasAnteriorPrimeiraMeta).HasColumnName("cad10_retroagirvendasanteriorprimeirameta").IsRequired();

            // WithMany() with no argument means the company entity exposes no collection of
            // campaigns. With cascade off, a company still referenced by a campaign cannot be
            // deleted.
            HasRequired(x => x.Empresa).WithMany().HasForeignKey(x => x.EmpresaId).WillCascadeOnDelete(false);
        }
    }
}
