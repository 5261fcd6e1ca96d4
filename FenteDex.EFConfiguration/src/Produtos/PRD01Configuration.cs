using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.EFLibrary.Extensions;
using FenteDex.BaseModels.Produtos;

namespace FenteDex.EFConfiguration.Produtos
{
    /// <summary>
    /// Entity Framework mapping for Produto onto table prd01_produtos. The per-company sales data
    /// lives in rel09_prd01xent01 (REL09); Empresa only carries the row of the current company.
    /// </summary>
    public class PRD01Configuration : EntityTypeConfiguration<Produto>
    {
        /// <summary>
        /// Columns are listed in alphabetical order of property, with relations after them.
        /// </summary>
        public PRD01Configuration()
        {
            ToTable("prd01_produtos");
            // CONTROLES E CHAVE --------------------------------------------------------------

            HasKey(x => new { x.Id });
            // The database fills Id on insert, so any value set before saving is not sent.
            Property(x => x.Id).IsRequired().HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).HasColumnName("prd01_id"); // ID

            // Empresa has no column in prd01. It must be filled outside EF from the company's row
            // in rel09.
            Ignore(x => x.Empresa);

            // CAMPOS -------------------------------------------------------------------------
            Property(x => x.Alias).HasMaxLength(60).HasColumnName("prd01_alias").IsOptional(); // Alias
            // Aplicacao and Observacao use IsMaxLength, so they have no length limit, unlike the
            // other text columns.
            Property(x => x.Aplicacao).IsMaxLength().HasColumnName("prd01_aplicacao").IsOptional(); // Aplicacao
            Property(x => x.ClassificacaoFiscalId).HasColumnName("prd04_id").IsRequired(); // ClassificacaoFiscalId
            Property(x => x.Codigo).HasMaxLength(20).HasColumnName("prd01_codigo").IsRequired(); // Codigo
            Property(x => x.CodigoANP).HasMaxLength(9).HasColumnName("prd01_codigoanp").IsOptional(); // CodigoANP
            // CEST and NCM are stored in aux05_id and aux04_id, but no relation is mapped for them
            // here, so EF does not check these codes against any table.
            Property(x => x.CodigoCEST).HasMaxLength(7).HasColumnName("aux05_id").IsOptional(); // CodigoCEST
            Property(x => x.CodigoLegado).HasMaxLength(20).HasColumnName("prd01_codigolegado").IsOptional(); // CodigoLegado
            // NCM is required and holds at most eight characters, while CEST may be null.
            Property(x => x.CodigoNCM).HasMaxLength(8).HasColumnName("aux04_id").IsRequired(); // CodigoNCM
            Property(x => x.Composto).HasColumnName("prd01_composto").IsRequired(); // Composto
            Property(x => x.DataAlteracao).HasColumnName("prd01_dataalteracao").IsOptional(); // DataAlteracao
            Property(x => x.DataCadastro).HasColumnName("prd01_datacadastro").IsRequired(); // DataCadastro
            Property(x => x.Descricao).HasMaxLength(120).HasColumnName("prd01_descricao").IsRequired(); // Descricao
            Property(x => x.DescricaoBalanca).HasMaxLength(50).HasColumnName("prd01_descricaobalanca").IsOptional(); // DescricaoBalanca
            Property(x => x.DescricaoReduzida).HasMaxLength(60).HasColumnName("prd01_descricaoreduzida").IsOptional(); // DescricaoReduzida
            Property(x => x.EscalaQuantidade).HasColumnName("prd01_escalaquantidade").IsRequired(); // EscalaQuantidade
            Property(x => x.EscalaValorUnitario).HasColumnName("prd01_escalavalorunitario").IsRequired(); // EscalaValorUnitario
            // FichaTecnicaId is optional, while PossuiFichaTecnica is a separate required flag;
            // nothing here ties the flag to the id.
            Property(x => x.FichaTecnicaId).HasColumnName("prd07_id").IsOptional(); // FichaTecnicaId
            Property(x => x.ForcarVendaCodigoBarras).HasColumnName("prd01_forcarvendacodigobarras").IsRequired(); // ForcarVendaCodigoBarras
            // The column names differ from the property names here and for PermiteVendaSemCusto
            // (prd01_permitesemcusto), which matters for hand-written SQL.
            Property(x => x.GerarCargaBalanca).HasColumnName("prd01_geracargabalanca").IsRequired(); // GerarCargaBalanca
            Property(x => x.GrupoId).HasColumnName("prd03_id").IsRequired(); // GrupoId
            Property(x => x.GrupoTicketCarSmartId).HasColumnName("cad11_id").IsOptional(); // GrupoTicketCarSmartId
            Property(x => x.Marca).HasMaxLength(60).HasColumnName("prd01_marca").IsOptional(); // Marca
            Property(x => x.Observacao).IsMaxLength().HasColumnName("prd01_observacao").IsOptional(); // Observacao
            Property(x => x.ObterPesoBalanca).HasColumnName("prd01_obterpesobalanca").IsRequired(); // ObterPesoBalanca
            Property(x => x.PermiteAlterarPrecoNF).HasColumnName("prd01_permitealterarpreconf").IsRequired(); // PermiteAlterarPrecoNF
            Property(x => x.PermiteInformarTotalNaVenda).HasColumnName("prd01_permiteinformartotalnavenda").IsRequired(); // PermiteInformarTotalNaVenda
            Property(x => x.PermiteVendaSemCusto).HasColumnName("prd01_permitesemcusto").IsRequired(); // PermiteVendaSemCusto
            Property(x => x.PossuiFichaTecnica).HasColumnName("prd01_possuifichatecnica").IsRequired(); // PossuiFichaTecnica
            Property(x => x.PossuiGrade).HasColumnName("prd01_possuigrade").IsRequired(); // PossuiGrade
            Property(x => x.QuantidadeCasasCodigoBarras).HasColumnName("prd01_quantidadecasascodigobarras").IsOptional(); // QuantidadeCasasCodigoBarras
            Property(x => x.Sistema).HasColumnName("prd01_sistema").IsRequired(); // Sistema
            Property(x => x.TipoSped).HasMaxLength(2).HasColumnName("prd01_tiposped").IsOptional(); // TipoSped
            // The unit of measure key is a string of up to six characters, not a number.
            Property(x => x.UnidadeMedidaId).HasMaxLength(6).HasColumnName("cad01_id").IsRequired(); // UnidadeMedidaId
            // The change user and date may be null, while DataCadastro and UsuarioCadastroId must
            // always be set on insert.
            Property(x => x.UsuarioAlteracaoId).HasColumnName("seg02_alteracaoid").IsOptional(); // UsuarioAlteracaoId
            Property(x => x.UsuarioCadastroId).HasColumnName("seg02_cadastroid").IsRequired(); // UsuarioCadastroId
            Property(x => x.ValidadeDias).HasColumnName("prd01_validadedias").IsOptional(); // ValidadeDias
            // ValorPauta uses the unit precision extension and ValorPautaTaxa the percentage one,
            // not the HasTotalPrecision(2) used for money columns elsewhere.
            Property(x => x.ValorPauta).HasUnitPrecision().HasColumnName("prd01_valorpauta").IsOptional(); // ValorPauta
            Property(x => x.ValorPautaTaxa).HasPercentualPrecision().HasColumnName("prd01_valorpautataxa").IsOptional(); // ValorPautaTaxa

            // RELACIONAMENTOS -------------------------------------------------------------------
            // Collections whose key sits on the other side (Brindes, Estoques, Saldos, ...) are
            // mapped in their own configurations.
            HasRequired(x => x.ClassificacaoFiscal).WithMany().HasForeignKey(x => x.ClassificacaoFiscalId).WillCascadeOnDelete(false); // ClassificacaoFiscal
            // Cascade is off on every relation of the product. Deleting a referenced group, unit,
            // fiscal class, technical sheet or user never removes products.
            HasOptional(x => x.FichaTecnica).WithMany().HasForeignKey(x => x.FichaTecnicaId).WillCascadeOnDelete(false); // FichaTecnica
            // Only Grupo and UnidadeDeMedida expose a Produtos collection; the other relations are
            // one-way.
            HasRequired(x => x.Grupo).WithMany(x => x.Produtos).HasForeignKey(x => x.GrupoId).WillCascadeOnDelete(false); // Grupo
            HasOptional(x => x.GrupoTicketCarSmart).WithMany().HasForeignKey(x => x.GrupoTicketCarSmartId).WillCascadeOnDelete(false); // GrupoTicketCarSmart
            HasRequired(x => x.UnidadeDeMedida).WithMany(x => x.Produtos).HasForeignKey(x => x.UnidadeMedidaId).WillCascadeOnDelete(false); // UnidadeDeMedida
            HasOptional(x => x.UsuarioAlteracao).WithMany().HasForeignKey(x => x.UsuarioAlteracaoId).WillCascadeOnDelete(false); // UsuarioAlteracao
            HasRequired(x => x.UsuarioCadastro).WithMany().HasForeignKey(x => x.UsuarioCadastroId).WillCascadeOnDelete(false); // UsuarioCadastro
        }
    }
}
