/*
 * Maps the Abastecimento entity to table cmb06_abastecimentos with a database-generated key, two
 * indexes, a table annotation, several properties left out of the mapping, and explicit column
 * names and facets for the rest. Decimal columns take their precision from three extension methods
 * rather than from numbers written here. Four relationships are declared (bico, client, employee,
 * product), each without cascade delete and without a collection on the other side.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using FenteDex.BaseModels.Combustiveis;
using FenteDex.EFLibrary.Extensions;

namespace FenteDex.EFConfiguration.Combustiveis
{
    /// <summary>
    /// EntityTypeConfiguration - CMB06_ABASTECIMENTOS
    /// </summary>
    public class CMB06Configuration : EntityTypeConfiguration<Abastecimento>
    {
        /// <summary>
        /// Configurações de mapeamento - Fluent Mapping
        /// </summary>
        public CMB06Configuration()
        {
            ToTable("cmb06_abastecimentos");

            //Primary Key
            HasKey(x => new { x.Id });

            //Indices
            HasIndex(x => new { x.TipoUso, x.CaixaId, x.BicoId });
            // No two rows may share a StrFull value. The composite index above leads with TipoUso,
            // so it serves filters on TipoUso, or TipoUso with CaixaId, but not CaixaId alone.
            HasIndex(x => x.StrFull).IsUnique();
            
            //Table Annotation
            HasTableAnnotation("Integracao", "OUT");

            //Ignore properties from Entity mapping
            Ignore(x => x.Data);
            // These ignored properties, like Data above, get no column, are neither loaded nor
            // saved, and cannot be used inside LINQ to Entities queries. Any value they hold comes
            // from code.
            Ignore(x => x.EstoqueId);
            Ignore(x => x.FuncionarioNome);
            Ignore(x => x.Hora);
            Ignore(x => x.ProdutoDescricao);
            Ignore(x => x.VolumeId);
            
            //Campos
            Property(x => x.Id)                       .HasColumnName("cmb06_id")                    .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity).IsRequired();
            // Id above is an identity column whose value EF reads back after insert.
            // AbastecimentoId is a separate nullable column, not the key.
            Property(x => x.AbastecimentoId)          .HasColumnName("cmb06_abastecimentoid")       .IsOptional();
            Property(x => x.BicoNumero)               .HasColumnName("cmb06_bico")                  .HasMaxLength(3)    .IsRequired();
            Property(x => x.BicoCodigoMonitor)        .HasColumnName("cmb06_bicocodigomonitor")     .HasMaxLength(3)    .IsOptional();
            Property(x => x.BicoDescricao)            .HasColumnName("cmb06_bicodescricao")         .HasMaxLength(45)    .IsOptional();
            // BicoId lives in cmb02_id and is the foreign key of the required BicoCombustivel
            // relationship below, so it cannot be null.
            Property(x => x.BicoId)                   .HasColumnName("cmb02_id")                    .IsRequired();
            Property(x => x.Bomba)                    .HasColumnName("cmb06_bomba")                 .HasMaxLength(3)    .IsRequired();
            // CaixaId, CheckUsuario, DocumentoVendaId, DocumentoVendaItemId and MonitorId use
            // other tables' column names, but this configuration declares no relationship for
            // them.
            Property(x => x.CaixaId)                  .HasColumnName("fin05_id")                    .IsOptional();
            Property(x => x.CheckData)                .HasColumnName("cmb06_conferenciadata")       .IsOptional();
            Property(x => x.CheckUsuario)             .HasColumnName("seg02_conferenciausuario")    .IsOptional();
            Property(x => x.ClienteIdentFid)          .HasColumnName("cmb06_cliente_identfid")      .IsOptional();
            Property(x => x.ClienteId)                .HasColumnName("ent01_clienteid")             .IsOptional();
            Property(x => x.DashStamp)                .HasColumnName("cmb06_dashstamp")             .HasMaxLength(Length.DashStamp).IsOptional();
            Property(x => x.DataHoraMovimento)        .HasColumnName("cmb06_datahoramovimento")     .IsRequired();
            Property(x => x.DocumentoVendaId)         .HasColumnName("dvs01_id")                    .IsOptional();
            Property(x => x.DocumentoVendaItemId)     .HasColumnName("dvs02_id")                    .IsOptional();
            // Both encerrantes and Quantidade share HasQuantityPrecision, so they always have the
            // same precision and scale.
            Property(x => x.EncerranteInicial)        .HasColumnName("cmb06_encerranteinicial")     .HasQuantityPrecision().IsRequired();
            Property(x => x.EncerranteFinal)          .HasColumnName("cmb06_encerrantefinal")       .HasQuantityPrecision().IsRequired();
            Property(x => x.FuncionarioIdentFid)      .HasColumnName("cmb06_funcionario_identfid")  .IsOptional();
            Property(x => x.FuncionarioId)            .HasColumnName("ent07_funcionarioid")         .IsRequired();
            Property(x => x.MonitorId)                .HasColumnName("cmb09_id")                    .IsOptional();
            Property(x => x.ProdutoId)                .HasColumnName("prd01_id")                    .IsRequired();
            Property(x => x.Quantidade)               .HasColumnName("cmb06_quantidade")            .HasQuantityPrecision().IsRequired();
            Property(x => x.StrFull)                  .HasColumnName("cmb06_strfull")               .IsOptional();
            Property(x => x.Tanque)                   .HasColumnName("cmb06_tanque")                .HasMaxLength(3)    .IsRequired();
            Property(x => x.TipoUso)                  .HasColumnName("cmb06_tipouso")               .HasMaxLength(3)    .IsOptional();
            // Both Valor columns pass 2 to HasTotalPrecision, while the two Vpl columns use
            // HasUnitPrecision.
            Property(x => x.ValorCusto)               .HasColumnName("cmb06_valorcusto")            .HasTotalPrecision(2).IsRequired();
            Property(x => x.ValorTotal)               .HasColumnName("cmb06_valortotal")            .HasTotalPrecision(2).IsRequired();
            Property(x => x.VplAplicado)              .HasColumnName("cmb06_vplaplicada")           .HasUnitPrecision().IsRequired();
            Property(x => x.VplOriginal)              .HasColumnName("cmb06_vploriginal")           .HasUnitPrecision().IsRequired();

            //Relacionamentos
            HasRequired(x => x.BicoCombustivel)
            .WithMany()
            .HasForeignKey(x => x.BicoId)
            .WillCascadeOnDelete(false);

            // Cliente is the only optional relationship, so ClienteId may be null. With cascade
            // off, deleting a client never removes its abastecimentos at the database level.
            HasOptional(x => x.Cliente)
            .WithMany()
            .HasForeignKey(x => x.ClienteId)
            .WillCascadeOnDelete(false);
            
            // Funcionario, Produto and BicoCombustivel are required, so each row must point to an
            // existing employee, product and bico.
            HasRequired(x => x.Funcionario)
            .WithMany()
            .HasForeignKey(x => x.FuncionarioId)
            .WillCascadeOnDelete(false);
            
            HasRequired(x => x.Produto)
            .WithMany()
            .HasForeignKey(x => x.ProdutoId)
            .WillCascadeOnDelete(false);
        }
    }
}
