/*
 * Maps two sales-document entities to their tables using Entity Framework 6 fluent configuration:
 * negotiation adjustments for each document item, and Pix payload records. Each constructor sets
 * the table, the key, the ignored members, the column names, which columns are required or
 * optional, and the foreign keys. Once registered with the model builder, these settings decide
 * the SQL that EF issues, so renaming a column here changes queries without touching the entity
 * classes.
 */
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.DocumentosVendas;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Seguranca;
using FenteDex.BaseModels.Tipos;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.DocumentosVendas
{
    public class DVS09Configuration : EntityTypeConfiguration<DVNegociacaoAD>
    {
        public DVS09Configuration()
        {
            ToTable("dvs09_negociacoesad");

            // Four-part key: one item of one document can hold several rows, one for each pair of
            // operation and type, and a repeat of all four values is rejected as a duplicate key.
            HasKey(x => new {x.InformacaoId, x.ItemId, x.Operacao, x.TipoId });

            // Ignored members get no column, so EF never saves them and leaves them at their class
            // defaults after a query.
            Ignore(x => x.OperacaoDescricao);
            Ignore(x => x.ProdutoId);
            Ignore(x => x.TipoDescricao);

            Property(x => x.InformacaoId).HasColumnName("dvs01_id").IsRequired();
            Property(x => x.ItemId).HasColumnName("dvs02_id").IsRequired();
            Property(x => x.Operacao).HasColumnName("dvs09_operacao").HasMaxLength(1).IsRequired();
            Property(x => x.TipoId).HasColumnName("tip15_id").HasMaxLength(3).IsRequired();

            Property(x => x.EntidadeId).HasColumnName("ent01_id").IsOptional();
            Property(x => x.CheckData).HasColumnName("dvs09_conferenciadata").IsOptional();
            Property(x => x.CheckUsuario).HasColumnName("seg02_conferenciausuario").IsOptional();
            Property(x => x.DataAlteracao).HasColumnName("dvs09_dataalteracao").IsOptional();
            Property(x => x.Implicito).HasColumnName("dvs09_implicito").IsRequired();
            Property(x => x.Observacao).HasColumnName("dvs09_observacao").IsMaxLength().IsOptional();
            Property(x => x.OcultoDFe).HasColumnName("dvs09_ocultodfe").IsRequired();
            Property(x => x.UsuarioAlteracaoId).HasColumnName("seg02_usuarioalteracaoid").IsOptional();
            Property(x => x.Valor).HasColumnName("dvs09_valor").HasMaxScale().IsRequired();
            Property(x => x.ValorOriginal).HasColumnName("dvs09_valororiginal").HasMaxScale().IsOptional();
            Property(x => x.ValorUnitario).HasColumnName("dvs09_valorunitario").HasTotalPrecision(4).IsRequired();

            // TipoId is both part of the key and the required foreign key to Negociacao, so each
            // row must point to an existing type; with cascade off, removing that type does not
            // delete these rows.
            HasRequired(x => x.Negociacao).WithMany().HasForeignKey(x => x.TipoId).WillCascadeOnDelete(false);
            HasOptional(x => x.UsuarioAlteracao).WithMany().HasForeignKey(x => x.UsuarioAlteracaoId).WillCascadeOnDelete(false);
            HasOptional(x => x.UsuarioCheck).WithMany().HasForeignKey(x => x.CheckUsuario).WillCascadeOnDelete(false);
        }
    }

    public class DVS10Configuration : EntityTypeConfiguration<DVPayloadPix>
    {
        public DVS10Configuration()
        {
            ToTable("dvs10_payloadpix");

            HasKey(x => x.Id);

            // The key is not database-generated, so the application must assign an Id of at most
            // 35 characters before insert.
            Property(x => x.Id).HasColumnName("dvs10_id").HasMaxLength(35).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).IsRequired();
            Property(x => x.Chave).HasColumnName("dvs10_chave").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.DataHora).HasColumnName("dvs10_datahora").IsOptional();
            Property(x => x.DocumentoFinanceiroInfoId).HasColumnName("fin10_id").IsOptional();
            Property(x => x.EndToEndId).HasColumnName("dvs10_endtoendid").HasMaxLength(35).IsRequired();
            Property(x => x.InformacaoId).HasColumnName("dvs01_id").IsOptional();
            Property(x => x.Payload).HasColumnName("dvs10_payload").HasColumnType("varchar(max)").IsRequired();
            Property(x => x.PDVId).HasColumnName("cad05_id").IsOptional();
            Property(x => x.Valor).HasColumnName("dvs10_valor").HasTotalPrecision(2).IsRequired();

            // Unlike the links above, both of these cascade: deleting the referenced sale
            // information or financial document also deletes the payload rows tied to it.
            HasOptional(x => x.Informacao).WithMany().HasForeignKey(x => x.InformacaoId).WillCascadeOnDelete(true);
            HasOptional(x => x.DocumentoFinanceiroInfo).WithMany().HasForeignKey(x => x.DocumentoFinanceiroInfoId).WillCascadeOnDelete(true);
        }
    }
}
