/*
 * Maps the ClassificacaoFiscal entity to the prd04_classificacoesfiscais table through Entity
 * Framework 6 fluent configuration. It sets a database-generated key, the length and nullability
 * of the fiscal code columns, and two optional links to COFINS and PIS entities. All the work
 * happens in the constructor, which takes effect once the class is added to a DbModelBuilder's
 * Configurations.
 */
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.ComponentModel.DataAnnotations.Schema;
using FenteDex.EFLibrary.Extensions;
using FenteDex.BaseModels.Produtos;

namespace FenteDex.EFConfiguration.Produtos
{
    public class PRD04Configuration : EntityTypeConfiguration<ClassificacaoFiscal>
    {
        public PRD04Configuration()
        {
            ToTable("prd04_classificacoesfiscais");
            // CONTROLES E CHAVE --------------------------------------------------------------
            
            HasKey(x => new {x.Id});
            // Identity makes the database assign Id on insert, and Entity Framework reads it back
            // after SaveChanges, so new rows need no Id from code.
            Property(x => x.Id).IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).HasColumnName("prd04_id"); // ID

            // CAMPOS -------------------------------------------------------------------------
            Property(x => x.CFOPTransferencia).HasMaxLength(4).HasColumnName("aux03_id_transferencia").IsOptional(); // CFOPTransferencia
            Property(x => x.CFOPVendaNFeIn).HasMaxLength(4).HasColumnName("aux03_id_vendanfeestadual").IsRequired(); // CFOPVendaNFeIn
            Property(x => x.CFOPVendaNFeOut).HasMaxLength(4).HasColumnName("aux03_id_vendanfeinterstadual").IsRequired(); // CFOPVendaNFeOut
            Property(x => x.CFOPVendaNFCeIn).HasMaxLength(4).HasColumnName("aux03_id_vendanfceestadual").IsRequired(); // CFOPVendaNFCeIn
            Property(x => x.CFOPVendaNFCeOut).HasMaxLength(4).HasColumnName("aux03_id_vendanfceinterstadual").IsRequired(); // CFOPVendaNFCeOut
            Property(x => x.CFOPVendaPropriaIn).HasMaxLength(4).HasColumnName("aux03_id_vendapropriaentrada").IsOptional(); // CFOPVendaPropriaIn
            Property(x => x.CFOPVendaPropriaOut).HasMaxLength(4).HasColumnName("aux03_id_vendapropriasaida").IsOptional(); // CFOPVendaPropriaOut
            Property(x => x.CstCofinsVenda).HasMaxLength(3).HasColumnName("aux08_id_cofins").IsRequired(); // CstCofinsVenda
            Property(x => x.CstPISVenda).HasMaxLength(3).HasColumnName("aux08_id_pis").IsRequired(); // CstPISVenda
            Property(x => x.Descricao).HasMaxLength(60).HasColumnName("prd04_descricao").IsRequired(); // Descricao
            // These nullable columns are the foreign keys used by the HasOptional links below, so
            // they must stay optional to match them.
            Property(x => x.NaturezaReceitaCofins).HasColumnName("aux17_naturezareceitacofins").IsOptional(); // NaturezaReceitaCofins
            Property(x => x.NaturezaReceitaPis).HasColumnName("aux17_naturezareceitapis").IsOptional(); // NaturezaReceitaPIS
            Property(x => x.OrigemMercadoria).IsRequired().HasColumnName("prd04_origemmercadoria"); // OrigemMercadoria
            Property(x => x.Sistema).IsRequired().HasColumnName("prd04_sistema"); // Sistema
            // RELACIONAMENTOS -------------------------------------------------------------------
            HasOptional(x => x.COFINS).WithMany(x => x.ClassificacaoFiscalCOFINS).HasForeignKey(x => x.NaturezaReceitaCofins).WillCascadeOnDelete(false); // COFINS
            HasOptional(x => x.PIS).WithMany(x => x.ClassificacaoFiscalPIS).HasForeignKey(x => x.NaturezaReceitaPis).WillCascadeOnDelete(false); // PIS
        }
    }
}
