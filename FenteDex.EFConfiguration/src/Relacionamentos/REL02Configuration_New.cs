/*
 * Maps the REL02_REL39XAUX01 entity to the rel02_rel39xaux01 table through Entity Framework 6's
 * fluent configuration. It gives each property its column name, length, precision and nullability,
 * and wires three required relationships. The constructor does all the work, and EF reads it when
 * the model is built.
 */
namespace FenteDex.EFConfiguration.Relacionamentos
{
    using BaseModels.Relacionamentos;

    using EFLibrary.Extensions;

    public class REL02Configuration_New : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<REL02_REL39XAUX01>
    {
        public REL02Configuration_New()
        {
            ToTable("rel02_rel39xaux01");
            // A row is unique per parent Id, state, client type and tax, so one parent may hold
            // one row for each such combination.
            HasKey(x => new { x.Id, x.EstadoId, x.TipoCliente, x.TributoId });
            // Both descriptions are left out of the model, so they get no column and are never
            // saved or loaded.
            this.Ignore(x => x.CSTDescricao);
            this.Ignore(x => x.CSOSNDescricao);
            Property(x => x.Id).HasColumnName("rel39_id").IsRequired();
            Property(x => x.TipoCliente).HasColumnName("rel02_tipocliente").HasMaxLength(1).IsRequired();
            Property(x => x.EstadoId).HasColumnName("aux01_id").IsRequired();
            Property(x => x.TributoId).HasColumnName("aux07_id").HasMaxLength(10).IsRequired();
            // Every percentage column uses HasPercentualPrecision from EFLibrary.Extensions, and
            // that extension decides the precision and scale they get.
            Property(x => x.Aliquota).HasColumnName("rel02_aliquota").HasPercentualPrecision().IsRequired();
            Property(x => x.AliquotaST).HasColumnName("rel02_aliquotast").HasPercentualPrecision().IsRequired();
            Property(x => x.CodigoBeneficio).HasColumnName("rel02_cbenef").HasMaxLength(10).IsOptional();
            Property(x => x.CSTId).HasColumnName("aux08_cstid").HasMaxLength(3).IsRequired();
            Property(x => x.CSOSN).HasColumnName("aux08_csosnid").HasMaxLength(3).IsRequired();
            Property(x => x.NaturezaReceita).HasColumnName("rel02_naturezareceita").IsOptional();
            Property(x => x.PercentualDiferimento).HasColumnName("rel02_percentualdiferimento").HasPercentualPrecision().IsRequired();
            Property(x => x.PercentualMVA).HasColumnName("rel02_percentualmva").HasPercentualPrecision().IsRequired();
            Property(x => x.PercentualReducaoBase).HasColumnName("rel02_percentualreducaobase").HasPercentualPrecision().IsRequired();
            Property(x => x.PercentualReducaoBaseST).HasColumnName("rel02_percentualreducaobaseST").HasPercentualPrecision().IsRequired();
            Property(x => x.TipoAliquota).HasColumnName("rel02_tipoaliquota").IsRequired();
            // WillCascadeOnDelete() with no argument turns cascading on, so deleting the parent
            // REL39_PRD04XSIS06 row deletes its rows here too. Id is both this foreign key and
            // part of the key.
            HasRequired(x => x.REL39_PRD04XSIS06).WithMany(x => x.Tributos).HasForeignKey(x => x.Id).WillCascadeOnDelete();
            // The state and tax links do not cascade, so the database refuses to delete a state or
            // tax that rows here still reference.
            HasRequired(x => x.Estado).WithMany().HasForeignKey(x => x.EstadoId).WillCascadeOnDelete(false);
            HasRequired(x => x.Tributo).WithMany().HasForeignKey(x => x.TributoId).WillCascadeOnDelete(false);
        }
    }
}
