/*
 * Adds two columns to the dtk schema and records the model that results. Up adds a nullable
 * varchar(MAX) script column to sis01_mapeamentosintegracao and a required nvarchar(14) action
 * column to log03_payload. Down drops both columns. BuildTargetModel describes every entity,
 * column, key and relationship as they stand once Up has run. The ScriptDelete and Action
 * properties in that model must keep matching the two AddColumn calls, since both describe the
 * same database state.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Evnobex.DataTrack.EFModel;

#nullable disable

namespace Evnobex.DataTrack.EFModel.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to ModelDb. The Migration identifier fixes its
    /// place in the ordered history. A database records which identifiers it has already applied,
    /// so renaming this one would make an up-to-date database treat the migration as new.
    /// </summary>
    [DbContext(typeof(ModelDb))]
    [Migration("20260310141134_004")]
    /// <inheritdoc />
    public class AddScriptDeleteAndLogAction : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Declared nullable, so rows already in the mapping table simply get NULL and need no
            // default value. In the target model below, ScriptDelete is the only script property
            // not marked IsRequired.
            migrationBuilder.AddColumn<string>(
                name: "sis01_scriptdelete",
                schema: "dtk",
                table: "sis01_mapeamentosintegracao",
                type: "varchar(MAX)",
                nullable: true);

            // The column is NOT NULL, so SQL Server needs a value for every row already in
            // log03_payload when it is added. The defaultValue supplies that value. The model's
            // Action property carries the same 14-character limit, so values longer than that fail
            // against both.
            migrationBuilder.AddColumn<string>(
                name: "log03_acao",
                schema: "dtk",
                table: "log03_payload",
                type: "nvarchar(14)",
                maxLength: 14,
                nullable: false,
                defaultValue: "");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any scripts stored in it. Running Up again brings the
            // column back with every row NULL, not with the earlier contents.
            migrationBuilder.DropColumn(
                name: "sis01_scriptdelete",
                schema: "dtk",
                table: "sis01_mapeamentosintegracao");

            // This drop does not depend on the one above, so the two can run in either order.
            // Action values written after Up ran are lost.
            migrationBuilder.DropColumn(
                name: "log03_acao",
                schema: "dtk",
                table: "log03_payload");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Makes dtk the default schema, although every ToTable call below also names it
            // explicitly. MaxIdentifierLength tells EF Core to shorten any names it builds for
            // keys and indexes to at most 128 characters.
            modelBuilder
                .HasDefaultSchema("dtk")
                .HasAnnotation("ProductVersion", "9.0.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes SQL Server IDENTITY the default value-generation strategy for integer keys in
            // this model.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Maps ChangeTrack to log02_changetracking. It has a bigint identity key plus a
            // timestamp, a table name and an index value, and the last two are required.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.ChangeTrack", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log02_id");

                    // Turns log02_id into an IDENTITY column, so the database assigns the key when
                    // a row is inserted and the application does not set it.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    b.Property<DateTime>("DataHora")
                        .HasColumnType("datetime2")
                        .HasColumnName("log02_datahora");

                    // Tabela and ValorIndice are both required and capped at 200 Unicode
                    // characters. An insert with either one null or longer than 200 is rejected.
                    b.Property<string>("Tabela")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)")
                        .HasColumnName("log02_tabela");

                    b.Property<string>("ValorIndice")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)")
                        .HasColumnName("log02_valorindice");

                    b.HasKey("Id");

                    b.ToTable("log02_changetracking", "dtk");
                });

            // Maps Evento to log01_eventos. Every text column here uses IsUnicode(false), which is
            // why they come out as varchar instead of nvarchar.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Evento", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log01_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // Chamada has no IsRequired, so it can be null. The same holds for Excecao and
                    // Origem below, while Estacao, Mensagem and Nivel must be present.
                    b.Property<string>("Chamada")
                        .IsUnicode(false)
                        .HasColumnType("varchar(max)")
                        .HasColumnName("log01_chamada");

                    b.Property<DateTime>("DataHora")
                        .HasColumnType("datetime2")
                        .HasColumnName("log01_datahora");

                    b.Property<string>("Estacao")
                        .IsRequired()
                        .HasMaxLength(50)
                        .IsUnicode(false)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("log01_estacao");

                    b.Property<string>("Excecao")
                        .IsUnicode(false)
                        .HasColumnType("varchar(max)")
                        .HasColumnName("log01_excecao");

                    b.Property<string>("Mensagem")
                        .IsRequired()
                        .IsUnicode(false)
                        .HasColumnType("varchar(max)")
                        .HasColumnName("log01_mensagem");

                    b.Property<string>("Nivel")
                        .IsRequired()
                        .HasMaxLength(50)
                        .IsUnicode(false)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("log01_nivel");

                    b.Property<string>("Origem")
                        .HasMaxLength(250)
                        .IsUnicode(false)
                        .HasColumnType("varchar(250)")
                        .HasColumnName("log01_origem");

                    b.HasKey("Id");

                    b.ToTable("log01_eventos", "dtk");
                });

            // Maps InformacaoDoSistema to sis00_informacoesdosistema with a Guid key. Unlike the
            // bigint keys in this model, no value generation is declared for it.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.InformacaoDoSistema", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("sis00_id");

                    // MQUrl and both version strings are optional non-Unicode columns with the
                    // length limits shown.
                    b.Property<string>("MQUrl")
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("sis00_mqurl");

                    b.Property<string>("VersaoDb")
                        .HasMaxLength(20)
                        .IsUnicode(false)
                        .HasColumnType("varchar(20)")
                        .HasColumnName("sis00_versaodb");

                    b.Property<string>("VersaoSistema")
                        .HasMaxLength(20)
                        .IsUnicode(false)
                        .HasColumnType("varchar(20)")
                        .HasColumnName("sis00_versaosistema");

                    b.HasKey("Id");

                    b.ToTable("sis00_informacoesdosistema", "dtk");
                });

            // Maps MapeamentoIntegracao to sis01_mapeamentosintegracao. The key is Id together
            // with Integracao, so the same sis01_id value can appear once for each distinct
            // Integracao value.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.MapeamentoIntegracao", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("sis01_id");

                    b.Property<string>("Integracao")
                        .HasMaxLength(6)
                        .HasColumnType("nvarchar(6)")
                        .HasColumnName("sis01_integracao");

                    // CargaInicialOrdem is a non-nullable int with no default declared here.
                    b.Property<int>("CargaInicialOrdem")
                        .HasColumnType("int")
                        .HasColumnName("sis01_cargainicialordem");

                    b.Property<string>("ParametroDef")
                        .HasMaxLength(250)
                        .HasColumnType("nvarchar(250)")
                        .HasColumnName("sis01_parametrodef");

                    // ScriptDelete mirrors the column added in Up, a nullable varchar(MAX).
                    // ScriptSelect and the two ScriptWhere columns have the same type but are
                    // required.
                    b.Property<string>("ScriptDelete")
                        .HasColumnType("varchar(MAX)")
                        .HasColumnName("sis01_scriptdelete");

                    b.Property<string>("ScriptSelect")
                        .IsRequired()
                        .HasColumnType("varchar(MAX)")
                        .HasColumnName("sis01_scriptselect");

                    b.Property<string>("ScriptWhereInitial")
                        .IsRequired()
                        .HasColumnType("varchar(MAX)")
                        .HasColumnName("sis01_scriptwhereinitial");

                    b.Property<string>("ScriptWhereTrigger")
                        .IsRequired()
                        .HasColumnType("varchar(MAX)")
                        .HasColumnName("sis01_scriptwheretrigger");

                    // The two table-list columns are required varchar(300). They declare no
                    // HasMaxLength, so the 300 limit comes only from the column type.
                    b.Property<string>("TabelasMonitorados")
                        .IsRequired()
                        .HasColumnType("varchar(300)")
                        .HasColumnName("sis01_tabelasmonitoras");

                    b.Property<string>("TabelasStamp")
                        .IsRequired()
                        .HasColumnType("varchar(300)")
                        .HasColumnName("sis01_tabelasstamp");

                    // TriggerFiltro is an optional nvarchar(250). TriggerFiltroSubscriber is an
                    // optional varchar(MAX).
                    b.Property<string>("TriggerFiltro")
                        .HasMaxLength(250)
                        .HasColumnType("nvarchar(250)")
                        .HasColumnName("sis01_triggerfiltro");

                    b.Property<string>("TriggerFiltroSubscriber")
                        .HasColumnType("varchar(MAX)")
                        .HasColumnName("sis01_triggerfiltrosubscriber");

                    // The composite key puts Id first. A lookup by Integracao alone therefore
                    // cannot use the key's leading column.
                    b.HasKey("Id", "Integracao");

                    b.ToTable("sis01_mapeamentosintegracao", "dtk");
                });

            // Maps MapeamentoIntegracaoPK to sis02_mapeamentosintegracaopks. Its Id reuses the
            // column name sis01_id with the same nvarchar(10) size as the mapping key.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.MapeamentoIntegracaoPK", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("sis01_id");

                    // OrigemValor is stored in the column sis02_id and forms the second half of
                    // the key. Each origin value can therefore appear once per mapping Id.
                    b.Property<string>("OrigemValor")
                        .HasMaxLength(45)
                        .HasColumnType("nvarchar(45)")
                        .HasColumnName("sis02_id");

                    // The type and value columns for origin and destination are all required. The
                    // type columns allow 15 characters and the value columns 45.
                    b.Property<string>("DestinoTipo")
                        .IsRequired()
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)")
                        .HasColumnName("sis02_destinotipo");

                    b.Property<string>("DestinoValor")
                        .IsRequired()
                        .HasMaxLength(45)
                        .HasColumnType("nvarchar(45)")
                        .HasColumnName("sis02_destinovalor");

                    b.Property<string>("OrigemTipo")
                        .IsRequired()
                        .HasMaxLength(15)
                        .HasColumnType("nvarchar(15)")
                        .HasColumnName("sis02_origemtipo");

                    b.HasKey("Id", "OrigemValor");

                    b.ToTable("sis02_mapeamentosintegracaopks", "dtk");
                });

            // Maps Payload to log03_payload. It has a bigint identity key, and its Action property
            // corresponds to the log03_acao column that Up adds.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Payload", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log03_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // Action is required with at most 14 characters, matching the nvarchar(14) NOT
                    // NULL column added in Up.
                    b.Property<string>("Action")
                        .IsRequired()
                        .HasMaxLength(14)
                        .HasColumnType("nvarchar(14)")
                        .HasColumnName("log03_acao");

                    // AssinanteId is a non-nullable Guid stored in sis03_id. No relationship is
                    // configured on it in this model.
                    b.Property<Guid>("AssinanteId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("sis03_id");

                    b.Property<string>("Dados")
                        .IsRequired()
                        .HasColumnType("varchar(MAX)")
                        .HasColumnName("log03_dados");

                    b.Property<DateTime>("DataCriacao")
                        .HasColumnType("datetime2")
                        .HasColumnName("log03_datacriacao");

                    // DataInicio and DataFim are nullable datetime2, while DataCriacao is
                    // required.
                    b.Property<DateTime?>("DataFim")
                        .HasColumnType("datetime2")
                        .HasColumnName("log03_datafim");

                    b.Property<DateTime?>("DataInicio")
                        .HasColumnType("datetime2")
                        .HasColumnName("log03_datainicio");

                    // Destino, Direcao and Hash are required strings limited to 10, 3 and 40
                    // characters. ErroEnvio and Ordem are non-nullable bit and int columns.
                    b.Property<string>("Destino")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("log03_destino");

                    b.Property<string>("Direcao")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)")
                        .HasColumnName("log03_direcao");

                    b.Property<bool>("ErroEnvio")
                        .HasColumnType("bit")
                        .HasColumnName("log03_erroenvio");

                    b.Property<string>("Hash")
                        .IsRequired()
                        .HasMaxLength(40)
                        .HasColumnType("nvarchar(40)")
                        .HasColumnName("log03_hash");

                    b.Property<int>("Ordem")
                        .HasColumnType("int")
                        .HasColumnName("log03_ordem");

                    b.HasKey("Id");

                    b.ToTable("log03_payload", "dtk");
                });

            // Maps REL01_SIS03XLOG03 to rel01_sis03xlog03. Each row links one payload (CargaId,
            // stored in log03_id) to one subscriber (SubscriberId, stored in sis03_id).
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Relacionamentos.REL01_SIS03XLOG03", b =>
                {
                    b.Property<long>("CargaId")
                        .HasColumnType("bigint")
                        .HasColumnName("log03_id");

                    // SubscriberId uses nvarchar(40), the same type as Subscriber's key. A foreign
                    // key needs that match to reference it.
                    b.Property<string>("SubscriberId")
                        .HasMaxLength(40)
                        .HasColumnType("nvarchar(40)")
                        .HasColumnName("sis03_id");

                    // DataFim is nullable, but DataInicio and Reinicios must be present on every
                    // link row.
                    b.Property<DateTime?>("DataFim")
                        .HasColumnType("datetime2")
                        .HasColumnName("rel01_datafim");

                    b.Property<DateTime>("DataInicio")
                        .HasColumnType("datetime2")
                        .HasColumnName("rel01_datainicio");

                    b.Property<int>("Reinicios")
                        .HasColumnType("int")
                        .HasColumnName("rel01_reinicios");

                    // The composite key means a payload and subscriber pair can be stored only
                    // once.
                    b.HasKey("CargaId", "SubscriberId");

                    // The key's leading column is CargaId, so this separate index on SubscriberId
                    // serves lookups and cascade deletes that start from a subscriber.
                    b.HasIndex("SubscriberId");

                    b.ToTable("rel01_sis03xlog03", "dtk");
                });

            // Maps REL02_SIS01XSIS03 to rel02_sis01xsis03. Its key pairs a mapping Id with a
            // subscriber Id, and this model declares no foreign keys for it.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Relacionamentos.REL02_SIS01XSIS03", b =>
                {
                    b.Property<string>("MapeamentoId")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("sis01_id");

                    b.Property<string>("SubscriberId")
                        .HasMaxLength(40)
                        .HasColumnType("nvarchar(40)")
                        .HasColumnName("sis03_id");

                    b.Property<DateTime>("DataCarga")
                        .HasColumnType("datetime2")
                        .HasColumnName("sis01_cargainicialordem");

                    b.Property<int>("QuantidadeCarga")
                        .HasColumnType("int")
                        .HasColumnName("rel02_cargainicialquantidade");

                    // Status is required and holds at most 700 Unicode characters.
                    b.Property<string>("Status")
                        .IsRequired()
                        .HasMaxLength(700)
                        .HasColumnType("nvarchar(700)")
                        .HasColumnName("rel02_status");

                    b.HasKey("MapeamentoId", "SubscriberId");

                    b.ToTable("rel02_sis01xsis03", "dtk");
                });

            // Maps Subscriber to sis03_assinantes with a string key of up to 40 characters. REL01
            // references that key through its SubscriberId.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Subscriber", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("nvarchar(40)")
                        .HasColumnName("sis03_id");

                    // The authorization key, query filters, tenant and integration type are all
                    // required, each capped at the length shown. IsNew is a non-nullable bit.
                    b.Property<string>("ChaveAutorizacao")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("sis03_chaveautorizacao");

                    b.Property<bool>("IsNew")
                        .HasColumnType("bit")
                        .HasColumnName("sis03_isnew");

                    b.Property<string>("QueryFilters")
                        .IsRequired()
                        .HasMaxLength(100)
                        .HasColumnType("nvarchar(100)")
                        .HasColumnName("sis03_queryfilters");

                    b.Property<string>("TenantId")
                        .IsRequired()
                        .HasMaxLength(30)
                        .HasColumnType("nvarchar(30)")
                        .HasColumnName("sis03_tenantid");

                    b.Property<string>("TipoIntegracao")
                        .IsRequired()
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("sis03_tipointegracao");

                    b.HasKey("Id");

                    b.ToTable("sis03_assinantes", "dtk");
                });

            // The relationships for REL01 sit in a separate block after all entity types, so both
            // Payload and Subscriber are already declared as principals.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Relacionamentos.REL01_SIS03XLOG03", b =>
                {
                    // A required link to Payload through CargaId. Deleting a payload row cascades
                    // to every REL01 row that references it, and WithMany gives Payload no
                    // collection back to these rows.
                    b.HasOne("Evnobex.DataTrack.EFModel.Data.Payload", "Carga")
                        .WithMany()
                        .HasForeignKey("CargaId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // A required link to Subscriber through SubscriberId. Deleting a subscriber
                    // also removes its REL01 rows, which is what the index on SubscriberId
                    // supports.
                    b.HasOne("Evnobex.DataTrack.EFModel.Data.Subscriber", "Assinante")
                        .WithMany()
                        .HasForeignKey("SubscriberId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Exposes the Assinante and Carga references as navigations on REL01, so each
                    // link row can reach its subscriber and its payload.
                    b.Navigation("Assinante");

                    b.Navigation("Carga");
                });
#pragma warning restore 612, 618
        }
    }
}
