/*
 * Changes the dtk database schema in both directions. Up gives every subscriber row a non-null
 * boolean flag and gives each integration-mapping row a non-null stamp-tables column. It also
 * widens the mapping table's primary key from sis01_id alone to sis01_id plus sis01_integracao,
 * and Down undoes all of these steps. Because the key is replaced rather than altered, both
 * directions drop the named primary key first, change the columns, and re-add the key last.
 * BuildTargetModel records the whole entity model as it stands once Up has run.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace Evnobex.DataTrack.EFModel.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ModelDb))]
    [Migration("20260128175844_003")]
    public class AddSubscriberNewFlagAndStamp : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old single-column key must be gone before a key with the same name can be
            // created over two columns, so this drop comes before the matching AddPrimaryKey at
            // the end of Up.
            migrationBuilder.DropPrimaryKey(
                name: "PK_sis01_mapeamentosintegracao",
                schema: "dtk",
                table: "sis01_mapeamentosintegracao");

            // Existing subscriber rows cannot be left empty in a non-null column, so each one
            // receives false; new rows supply their own value through the IsNew property.
            migrationBuilder.AddColumn<bool>(
                name: "sis03_isnew",
                schema: "dtk",
                table: "sis03_assinantes",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Every existing mapping row gets the empty string here, so any code reading
            // sis01_tabelasstamp must treat an empty value as a row that existed before this
            // column was added.
            migrationBuilder.AddColumn<string>(
                name: "sis01_tabelasstamp",
                schema: "dtk",
                table: "sis01_mapeamentosintegracao",
                type: "varchar(300)",
                nullable: false,
                defaultValue: "");

            // The key now spans sis01_id and sis01_integracao, so two rows may share sis01_id as
            // long as their integration values differ, for example ("A", "X") and ("A", "Y"). This
            // matches HasKey("Id", "Integracao") in the target model below.
            migrationBuilder.AddPrimaryKey(
                name: "PK_sis01_mapeamentosintegracao",
                schema: "dtk",
                table: "sis01_mapeamentosintegracao",
                columns: ["sis01_id", "sis01_integracao"]);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down follows the same drop, change, re-add order as Up, so the composite key is
            // removed before the single-column key replaces it.
            migrationBuilder.DropPrimaryKey(
                name: "PK_sis01_mapeamentosintegracao",
                schema: "dtk",
                table: "sis01_mapeamentosintegracao");

            // Dropping the column discards every stored flag value; running Up again sets them all
            // back to false.
            migrationBuilder.DropColumn(
                name: "sis03_isnew",
                schema: "dtk",
                table: "sis03_assinantes");

            // Any stamp-table values written since Up ran are lost here and come back as empty
            // strings if Up is applied again.
            migrationBuilder.DropColumn(
                name: "sis01_tabelasstamp",
                schema: "dtk",
                table: "sis01_mapeamentosintegracao");

            // Restoring sis01_id as the only key column succeeds only if no two rows share a
            // sis01_id. Rows that differ only by sis01_integracao, which Up allowed, make this
            // step fail in SQL Server.
            migrationBuilder.AddPrimaryKey(
                name: "PK_sis01_mapeamentosintegracao",
                schema: "dtk",
                table: "sis01_mapeamentosintegracao",
                column: "sis01_id");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Sets dtk as the default schema and 128 as the longest identifier, which is SQL
            // Server's limit on object names; each ToTable call below still names dtk explicitly.
            modelBuilder
                .HasDefaultSchema("dtk")
                .HasAnnotation("ProductVersion", "9.0.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Turns on SQL Server identity columns across the model, so value-generated integer
            // keys such as the long Ids below become IDENTITY columns.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Describes the change-tracking log: each row stores a table name, an index value as
            // text up to 200 characters, and a timestamp.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.ChangeTrack", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log02_id");

                    // The bigint key is filled by the database as an identity column, so inserts
                    // leave log02_id unset and read the value back after saving.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    b.Property<DateTime>("DataHora")
                        .HasColumnType("datetime2")
                        .HasColumnName("log02_datahora");

                    // Tabela and ValorIndice are both required nvarchar(200), so Unicode names are
                    // kept but anything longer than 200 characters will not fit.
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

            // The event log uses varchar, not nvarchar, for every text column, because
            // IsUnicode(false) maps to single-byte storage. Message, level and station are
            // required, while the call, exception and source may be null.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Evento", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log01_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // Chamada, Excecao and Mensagem are varchar(max) with no length cap; Estacao
                    // and Nivel are limited to 50 characters and Origem to 250.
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

            // Holds system-wide settings: a message-queue URL and two version strings, each
            // nullable and stored as varchar.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.InformacaoDoSistema", b =>
                {
                    // Unlike the long keys in this model, this Guid key has no identity or
                    // ValueGeneratedOnAdd configured here.
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("sis00_id");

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

            // Describes the integration-mapping table that Up and Down reshape. Its key pairs a
            // 10-character Id with a 6-character Integracao.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.MapeamentoIntegracao", b =>
                {
                    // Both key parts are nvarchar with fixed maximum lengths (10 and 6). They form
                    // the composite primary key created at the end of Up.
                    b.Property<string>("Id")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("sis01_id");

                    b.Property<string>("Integracao")
                        .HasMaxLength(6)
                        .HasColumnType("nvarchar(6)")
                        .HasColumnName("sis01_integracao");

                    b.Property<int>("CargaInicialOrdem")
                        .HasColumnType("int")
                        .HasColumnName("sis01_cargainicialordem");

                    b.Property<string>("ParametroDef")
                        .HasMaxLength(250)
                        .HasColumnType("nvarchar(250)")
                        .HasColumnName("sis01_parametrodef");

                    // The three script columns are required varchar(MAX) with no length limit, so
                    // each mapping row must carry a select script and both where-clause scripts.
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

                    // TabelasMonitorados and TabelasStamp share the same shape: required
                    // varchar(300). TabelasStamp is the column that Up adds.
                    b.Property<string>("TabelasMonitorados")
                        .IsRequired()
                        .HasColumnType("varchar(300)")
                        .HasColumnName("sis01_tabelasmonitoras");

                    b.Property<string>("TabelasStamp")
                        .IsRequired()
                        .HasColumnType("varchar(300)")
                        .HasColumnName("sis01_tabelasstamp");

                    b.Property<string>("TriggerFiltro")
                        .HasMaxLength(250)
                        .HasColumnType("nvarchar(250)")
                        .HasColumnName("sis01_triggerfiltro");

                    b.Property<string>("TriggerFiltroSubscriber")
                        .HasColumnType("varchar(MAX)")
                        .HasColumnName("sis01_triggerfiltrosubscriber");

                    // This composite key must stay in step with the AddPrimaryKey columns in Up,
                    // or the next model comparison will report a difference.
                    b.HasKey("Id", "Integracao");

                    b.ToTable("sis01_mapeamentosintegracao", "dtk");
                });

            // Maps individual key values from an origin to a destination. Each value is tagged
            // with a type of up to 15 characters and a value of up to 45.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.MapeamentoIntegracaoPK", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("sis01_id");

                    b.Property<string>("OrigemValor")
                        .HasMaxLength(45)
                        .HasColumnType("nvarchar(45)")
                        .HasColumnName("sis02_id");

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

                    // The key pairs the mapping Id with the origin value (stored in column
                    // sis02_id), so one origin value appears at most once per mapping Id.
                    b.HasKey("Id", "OrigemValor");

                    b.ToTable("sis02_mapeamentosintegracaopks", "dtk");
                });

            // Payload rows hold the data text with its creation time, an optional start and end
            // time, a direction, a destination, an ordering number, a send-error flag and a
            // 40-character hash.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Payload", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log03_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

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

                    // DataInicio and DataFim are nullable, while DataCriacao is not; the
                    // send-error flag is a non-null bit.
                    b.Property<DateTime?>("DataFim")
                        .HasColumnType("datetime2")
                        .HasColumnName("log03_datafim");

                    b.Property<DateTime?>("DataInicio")
                        .HasColumnType("datetime2")
                        .HasColumnName("log03_datainicio");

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

            // Links payloads to subscribers and records a start time, an optional end time and a
            // restart count for each pair.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Relacionamentos.REL01_SIS03XLOG03", b =>
                {
                    b.Property<long>("CargaId")
                        .HasColumnType("bigint")
                        .HasColumnName("log03_id");

                    b.Property<string>("SubscriberId")
                        .HasMaxLength(40)
                        .HasColumnType("nvarchar(40)")
                        .HasColumnName("sis03_id");

                    b.Property<DateTime?>("DataFim")
                        .HasColumnType("datetime2")
                        .HasColumnName("rel01_datafim");

                    b.Property<DateTime>("DataInicio")
                        .HasColumnType("datetime2")
                        .HasColumnName("rel01_datainicio");

                    b.Property<int>("Reinicios")
                        .HasColumnType("int")
                        .HasColumnName("rel01_reinicios");

                    // The key leads with CargaId, so lookups by SubscriberId alone cannot use it.
                    // The separate index on SubscriberId on the next line serves those lookups.
                    b.HasKey("CargaId", "SubscriberId");

                    b.HasIndex("SubscriberId");

                    b.ToTable("rel01_sis03xlog03", "dtk");
                });

            // Links mappings to subscribers, storing a load date, a load quantity and a required
            // status text of up to 700 characters.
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

                    b.Property<string>("Status")
                        .IsRequired()
                        .HasMaxLength(700)
                        .HasColumnType("nvarchar(700)")
                        .HasColumnName("rel02_status");

                    // Each mapping Id appears at most once per subscriber, because the pair of
                    // them forms the key.
                    b.HasKey("MapeamentoId", "SubscriberId");

                    b.ToTable("rel02_sis01xsis03", "dtk");
                });

            // Subscribers are keyed by an nvarchar(40) Id and carry a required authorization key,
            // query filters, tenant and integration type.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Subscriber", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("nvarchar(40)")
                        .HasColumnName("sis03_id");

                    b.Property<string>("ChaveAutorizacao")
                        .IsRequired()
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("sis03_chaveautorizacao");

                    // A bool maps to a non-null bit, which matches the non-null sis03_isnew column
                    // that Up adds with a default of false.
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

            // Wires the relationship link's two foreign keys; this second Entity call on the same
            // type only adds relationships to the properties declared earlier.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Relacionamentos.REL01_SIS03XLOG03", b =>
                {
                    // Each link row must point at an existing payload, and deleting that payload
                    // deletes its link rows too, because of the cascade delete.
                    b.HasOne("Evnobex.DataTrack.EFModel.Data.Payload", "Carga")
                        .WithMany()
                        .HasForeignKey("CargaId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Each link row must likewise point at an existing subscriber, and deleting
                    // the subscriber cascades to its link rows.
                    b.HasOne("Evnobex.DataTrack.EFModel.Data.Subscriber", "Assinante")
                        .WithMany()
                        .HasForeignKey("SubscriberId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // Exposes both ends as navigations named Assinante and Carga, so a loaded link
                    // row can reach its subscriber and payload directly.
                    b.Navigation("Assinante");

                    b.Navigation("Carga");
                });
#pragma warning restore 612, 618
        }
    }
}
