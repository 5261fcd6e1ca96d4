/*
 * Maps the REL02_PRD04XAUX01 entity to the rel02_prd04xaux01 table with the Entity Framework 6
 * fluent API. Everything is set in the constructor: a four-part key, column names and lengths,
 * display-only properties left out of the schema, and four foreign keys whose delete behaviour
 * depends on the parent.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Relacionamentos
{
    public class REL02Configuration : EntityTypeConfiguration<REL02_PRD04XAUX01>
    {
        public REL02Configuration()
        {
            ToTable("rel02_prd04xaux01");
            // A row is identified by classification, state, client type and tributo together. The
            // same classification, state and tributo can therefore hold separate rows that differ
            // only in TipoCliente. The order of the properties in the anonymous type sets the
            // order of the key columns.
            this.HasKey(x => new { x.ClassificacaoFiscalId, x.EstadoId, x.TipoCliente, x.TributoId });
            // The Ignore calls leave these description and name properties out of the model. They
            // get no column, and EF never loads or saves them.
            this.Ignore(x => x.CSTDescricao);
            this.Ignore(x => x.CSOSNDescricao);
            this.Ignore(x => x.EstadoNome);
            this.Ignore(x => x.TipoClienteDescricao);
            this.Ignore(x => x.TipoAliquotaDescricao);
            this.Ignore(x => x.TipoOperacaoDescricao);

            this.Property(x => x.TipoCliente).HasColumnName("rel02_tipocliente").HasMaxLength(1).IsRequired();
            this.Property(x => x.EstadoId).HasColumnName("aux01_id").IsRequired();
            this.Property(x => x.ClassificacaoFiscalId).HasColumnName("prd04_id").IsRequired();
            this.Property(x => x.TributoId).HasColumnName("aux07_id").HasMaxLength(10).IsRequired();
            // HasPercentualPrecision comes from FenteDex.EFLibrary.Extensions and is used on each
            // rate column below, so changing it affects them all.
            this.Property(x => x.Aliquota).HasColumnName("rel02_aliquota").HasPercentualPrecision().IsRequired();
            this.Property(x => x.AliquotaST).HasColumnName("rel02_aliquotast").HasPercentualPrecision().IsRequired();
            this.Property(x => x.ClassTribId).HasColumnName("aux19_id_classtrib").HasMaxLength(10).IsOptional();
            this.Property(x => x.CodigoBeneficio).HasColumnName("rel02_cbenef").HasMaxLength(10).IsOptional();
            this.Property(x => x.CSTId).HasColumnName("aux08_id_cst").HasMaxLength(3).IsRequired();
            this.Property(x => x.CSOSN).HasColumnName("aux08_id_csosn").HasMaxLength(3).IsRequired();
            this.Property(x => x.PercentualDiferimento).HasColumnName("rel02_percentualdiferimento").HasPercentualPrecision().IsRequired();
            this.Property(x => x.PercentualMVA).HasColumnName("rel02_percentualmva").HasPercentualPrecision().IsRequired();
            this.Property(x => x.PercentualReducaoBase).HasColumnName("rel02_percentualreducaobase").HasPercentualPrecision().IsRequired();
            this.Property(x => x.PercentualReducaoBaseST).HasColumnName("rel02_percentualreducaobaseST").HasPercentualPrecision().IsRequired();
            this.Property(x => x.TipoAliquota).HasColumnName("rel02_tipoaliquota").IsRequired();
            this.Property(x => x.TipoOperacao).HasColumnName("rel02_tipooperacao").HasMaxLength(1).IsRequired();
            // Deleting a fiscal or tributary classification also deletes its rows here. Deletes of
            // a state or tributo do not cascade.
            this.HasRequired(x => x.ClassificacaoFiscal).WithMany(x => x.Tributos).HasForeignKey(x => x.ClassificacaoFiscalId).WillCascadeOnDelete(true);
            this.HasOptional(x => x.ClassificacaoTributaria).WithMany(x => x.Tributos).HasForeignKey(x => x.ClassTribId).WillCascadeOnDelete(true);
            this.HasRequired(x => x.Estado).WithMany().HasForeignKey(x => x.EstadoId).WillCascadeOnDelete(false);
            this.HasRequired(x => x.Tributo).WithMany().HasForeignKey(x => x.TributoId).WillCascadeOnDelete(false);
        }
    }
}
