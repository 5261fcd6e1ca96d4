/*
 * Maps the DFInformacao entity to the dfe01_informacoes table through the Entity Framework 6
 * fluent API, and takes effect when the model is built. The constructor names the table, sets the
 * identity key and a named unique index, and excludes the properties that have no column. It then
 * binds each stored property to its column with nullability and length. Last, it declares three
 * foreign keys, none of which cascades on delete. The Referenciados collection on this entity is
 * configured from the other side, in DFE02Configuration.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.DocumentosFiscais;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.BaseModels.Seguranca;

namespace FenteDex.EFConfiguration.DocumentosFiscais
{
    public class DFE01Configuration : EntityTypeConfiguration<DFInformacao>
    {
        public DFE01Configuration()
        {
            ToTable("dfe01_informacoes");
            
            HasKey(x => x.Id);
            // The index gets the fixed name IX_DFE01, which is the name the database and
            // migrations will use. Its columns follow the order in which the anonymous type lists
            // them.
            HasIndex(x => new { x.Id, x.Modelo, x.Serie, x.Numero, x.EmpresaId }).IsUnique().HasName("IX_DFE01");

            // Ignored properties get no column, so EF never loads or saves them and other code
            // must fill them after a query. Removing one of these lines would make EF expect a
            // matching column.
            Ignore(x => x.EmpresaInfo);
            Ignore(x => x.Eventos);
            Ignore(x => x.HoldingId);
            Ignore(x => x.LocalDate);
            Ignore(x => x.Protocolos);
            Ignore(x => x.ReferenciadaDestino);
            Ignore(x => x.SituacaoDescricao);
            Ignore(x => x.TransacaoVenda);
            Ignore(x => x.VendaId);

            // With Identity, the database assigns dfe01_id on insert and EF reads it back after
            // SaveChanges. A value set in code beforehand is not written.
            Property(x => x.Id).HasColumnName("dfe01_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(x => x.AmbienteSefaz).HasColumnName("dfe01_ambientesefaz").IsRequired().HasMaxLength(1);
            Property(x => x.ChaveAcesso).HasColumnName("dfe01_chaveacesso").IsOptional().HasMaxLength(48);
            Property(x => x.Codigo).HasColumnName("dfe01_codigo").IsRequired().HasMaxLength(8);
            Property(x => x.DataHoraCancelamento).HasColumnName("dfe01_datahoracancelamento").IsOptional();
            Property(x => x.DataHoraChegada).HasColumnName("dfe01_datahorachegada").IsOptional();
            Property(x => x.DataHoraEmissao).HasColumnName("dfe01_datahoraemissao").IsRequired();
            Property(x => x.DataHoraEscrituracao).HasColumnName("dfe01_datahoraescrituracao").IsOptional();
            Property(x => x.DataHoraSaida).HasColumnName("dfe01_datahorasaida").IsOptional();
            // The column name ent10_id differs from the property name. This column is the foreign
            // key used by the EntidadeDF relationship below.
            Property(x => x.NominalId).HasColumnName("ent10_id").IsOptional();
            Property(x => x.DestinoOperacao).HasColumnName("dfe01_destinooperacao").IsRequired().HasMaxLength(1);
            Property(x => x.DocumentoExtemporaneo).HasColumnName("dfe01_documentoextemporaneo").IsRequired();
            Property(x => x.DtkId).HasColumnName("dfe01_dtkid").IsOptional().HasMaxLength(100);
            Property(x => x.DtkStamp).HasColumnName("dfe01_dtkstamp").IsOptional().HasMaxLength(40);
            Property(x => x.EmpresaId).HasColumnName("ent01_empresaid").IsRequired();
            Property(x => x.InformacaoId).HasColumnName("dfe01_informacaoid").IsOptional();
            // Neither IsRequired nor IsOptional is given here or on the next line, so nullability
            // follows the CLR type of each property.
            Property(x => x.InformacoesContribuinte).HasColumnName("dfe01_informacoescontribuinte").HasMaxLength(5000);
            Property(x => x.InformacoesFisco).HasColumnName("dfe01_informacoesfisco").HasMaxLength(2000);
            Property(x => x.Modelo).HasColumnName("dfe01_modelo").IsRequired().HasMaxLength(2);
            // The explicit varchar(max) replaces EF's default Unicode string type, so this column
            // and dfe01_xmlerro hold non-Unicode text with no length cap.
            Property(x => x.MotivoErro).HasColumnName("dfe01_motivoerro").HasColumnType("varchar(max)").IsOptional();
            Property(x => x.NaturezaOperacao).HasColumnName("dfe01_naturezaoperacao").IsRequired().HasMaxLength(60);
            Property(x => x.Numero).HasColumnName("dfe01_numero").IsRequired().HasMaxLength(12);
            Property(x => x.QuantidadeEnvio).HasColumnName("dfe01_quantidadeenvio").IsRequired();
            Property(x => x.Serie).HasColumnName("dfe01_serie").IsRequired().HasMaxLength(3);
            Property(x => x.Situacao).HasColumnName("dfe01_situacao").IsRequired();
            Property(x => x.TimeZoneSefaz).HasColumnName("dfe01_timezonesefaz").IsRequired().HasMaxLength(6);
            Property(x => x.TipoFinalidade).HasColumnName("dfe01_tipofinalidade").IsRequired().HasMaxLength(1);
            Property(x => x.TipoOperacao).HasColumnName("dfe01_tipooperacao").IsRequired().HasMaxLength(1);
            Property(x => x.TransacaoId).HasColumnName("sis06_id").IsRequired().HasMaxLength(7);
            Property(x => x.UsuarioCancelamentoId).HasColumnName("seg02_usuariocancelamentoid").IsOptional();
            Property(x => x.Visualizado).HasColumnName("dfe01_visualizado").IsRequired();
            Property(x => x.XmlErro).HasColumnName("dfe01_xmlerro").HasColumnType("varchar(max)").IsOptional();
            
            // WithMany() with no argument gives the principal entity no collection back to these
            // rows. Because cascade is off, deleting a referenced row is refused by the database
            // while any dfe01 row still points to it.
            HasOptional(x => x.EntidadeDF).WithMany().HasForeignKey(x => x.NominalId).WillCascadeOnDelete(false);
            HasRequired(e => e.Empresa).WithMany().HasForeignKey(e => e.EmpresaId).WillCascadeOnDelete(false);
            HasOptional(e => e.UsuarioCancelamento).WithMany().HasForeignKey(e => e.UsuarioCancelamentoId).WillCascadeOnDelete(false);
        }
    }
}
