/*
 * Creates and removes the nine tables of the SQL Server schema dtk, and describes the entity model
 * those tables map to. Up first ensures the schema exists. It then creates each table with its
 * primary key, and creates rel01_sis03xlog03 last because its two foreign keys point at
 * log03_payload and sis03_assinantes. Down drops the tables again, dropping rel01_sis03xlog03
 * before the two tables it references. BuildTargetModel rebuilds the matching model by entity type
 * name, so its column names, types, lengths, nullability and keys have to agree with what Up
 * creates.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Evnobex.DataTrack.EFModel;

#nullable disable

namespace Evnobex.DataTrack.EFModel.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to ModelDb, so the migration tools apply it only
    /// for that context. The Migration attribute's id is the key EF Core sorts migrations by and
    /// records in its history table once Up has run. Changing the id makes EF treat this as a
    /// different migration.
    /// </summary>
    [DbContext(typeof(ModelDb))]
    [Migration("20251121203804_000")]
    public class InitialSchemaMigration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // This must run before any CreateTable below, because every table names dtk as its
            // schema. If the schema already exists, the call leaves it alone.
            migrationBuilder.EnsureSchema(
                name: "dtk");

            // An identity of "1, 1" means seed 1 and step 1, so the first inserted row gets
            // log01_id 1 and the next gets 2. Columns marked unicode false become varchar, which
            // stores single-byte code page text rather than UTF-16. A varchar(max) column has no
            // length cap in the column type, unlike the 50 and 250 limits here. Of the string
            // columns, only log01_estacao, log01_mensagem and log01_nivel are NOT NULL.
            migrationBuilder.CreateTable(
                name: "log01_eventos",
                schema: "dtk",
                columns: table => new
                {
                    log01_id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    log01_chamada = table.Column<string>(type: "varchar(max)", unicode: false, nullable: true),
                    log01_datahora = table.Column<DateTime>(type: "datetime2", nullable: false),
                    log01_estacao = table.Column<string>(type: "varchar(50)", unicode: false, maxLength: 50, nullable: false),
                    log01_excecao = table.Column<string>(type: "varchar(max)", unicode: false, nullable: true),
                    log01_mensagem = table.Column<string>(type: "varchar(max)", unicode: false, nullable: false),
                    log01_nivel = table.Column<string>(type: "varchar(50)", unicode: false, maxLength: 50, nullable: false),
                    log01_origem = table.Column<string>(type: "varchar(250)", unicode: false, maxLength: 250, nullable: true)
                },
                constraints: table =>
                {
                    // The key is the identity column alone, so two rows with otherwise identical
                    // content are still distinct rows.
                    table.PrimaryKey("PK_log01_eventos", x => x.log01_id);
                });

            // Both string columns are NOT NULL nvarchar(200). An insert with a value longer than
            // 200 characters fails in SQL Server rather than being cut short.
            migrationBuilder.CreateTable(
                name: "log02_changetracking",
                schema: "dtk",
                columns: table => new
                {
                    log02_id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    log02_datahora = table.Column<DateTime>(type: "datetime2", nullable: false),
                    log02_tabela = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                    log02_valorindice = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_log02_changetracking", x => x.log02_id);
                });

            // sis03_id here is a uniqueidentifier with no foreign key, so the database makes no
            // check that it matches any other row. log03_datainicio and log03_datafim are
            // nullable, while log03_datacriacao is always required. log03_direcao holds at most 3
            // characters and log03_hash at most 40, and an insert over either limit fails.
            migrationBuilder.CreateTable(
                name: "log03_payload",
                schema: "dtk",
                columns: table => new
                {
                    log03_id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    sis03_id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    log03_datacriacao = table.Column<DateTime>(type: "datetime2", nullable: false),
                    log03_datafim = table.Column<DateTime>(type: "datetime2", nullable: true),
                    log03_datainicio = table.Column<DateTime>(type: "datetime2", nullable: true),
                    log03_dados = table.Column<string>(type: "varchar(MAX)", nullable: false),
                    log03_destino = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: false),
                    log03_direcao = table.Column<string>(type: "nvarchar(3)", maxLength: 3, nullable: false),
                    log03_hash = table.Column<string>(type: "nvarchar(40)", maxLength: 40, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_log03_payload", x => x.log03_id);
                });

            // No foreign keys are declared, so SQL Server does not check that sis01_id or sis03_id
            // exist in the mapping or subscriber tables. rel02_status allows up to 700 characters
            // and is NOT NULL.
            migrationBuilder.CreateTable(
                name: "rel02_sis01xsis03",
                schema: "dtk",
                columns: table => new
                {
                    sis01_id = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: false),
                    sis03_id = table.Column<string>(type: "nvarchar(40)", maxLength: 40, nullable: false),
                    sis01_cargainicialordem = table.Column<DateTime>(type: "datetime2", nullable: false),
                    rel02_cargainicialquantidade = table.Column<int>(type: "int", nullable: false),
                    rel02_status = table.Column<string>(type: "nvarchar(700)", maxLength: 700, nullable: false)
                },
                constraints: table =>
                {
                    // With a composite key, each pair of sis01_id and sis03_id can appear only
                    // once. The same sis01_id may repeat with different sis03_id values, and the
                    // reverse also holds.
                    table.PrimaryKey("PK_rel02_sis01xsis03", x => new { x.sis01_id, x.sis03_id });
                });

            // The key is a uniqueidentifier with no identity and no default, so every insert must
            // supply the Guid itself. All three other columns are nullable varchar.
            migrationBuilder.CreateTable(
                name: "sis00_informacoesdosistema",
                schema: "dtk",
                columns: table => new
                {
                    sis00_id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    sis00_mqurl = table.Column<string>(type: "varchar(200)", unicode: false, maxLength: 200, nullable: true),
                    sis00_versaodb = table.Column<string>(type: "varchar(20)", unicode: false, maxLength: 20, nullable: true),
                    sis00_versaosistema = table.Column<string>(type: "varchar(20)", unicode: false, maxLength: 20, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_sis00_informacoesdosistema", x => x.sis00_id);
                });

            // The key sis01_id is a caller-supplied string of up to 10 characters. The three
            // script columns and sis01_tabelasmonitoras are NOT NULL, while sis01_parametrodef,
            // sis01_triggerfiltro and sis01_triggerfiltrosubscriber may be null.
            // sis01_tabelasmonitoras is declared only through its type, varchar(300), with no
            // maxLength argument.
            migrationBuilder.CreateTable(
                name: "sis01_mapeamentosintegracao",
                schema: "dtk",
                columns: table => new
                {
                    sis01_id = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: false),
                    sis01_cargainicialordem = table.Column<int>(type: "int", nullable: false),
                    sis01_integracao = table.Column<string>(type: "nvarchar(6)", maxLength: 6, nullable: false),
                    sis01_parametrodef = table.Column<string>(type: "nvarchar(250)", maxLength: 250, nullable: true),
                    sis01_scriptselect = table.Column<string>(type: "varchar(MAX)", nullable: false),
                    sis01_scriptwhereinitial = table.Column<string>(type: "varchar(MAX)", nullable: false),
                    sis01_scriptwheretrigger = table.Column<string>(type: "varchar(MAX)", nullable: false),
                    sis01_tabelasmonitoras = table.Column<string>(type: "varchar(300)", nullable: false),
                    sis01_triggerfiltro = table.Column<string>(type: "nvarchar(250)", maxLength: 250, nullable: true),
                    sis01_triggerfiltrosubscriber = table.Column<string>(type: "varchar(MAX)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_sis01_mapeamentosintegracao", x => x.sis01_id);
                });

            // Each row is keyed under a sis01_id, but no foreign key is declared, so rows can
            // exist whose sis01_id has no row in sis01_mapeamentosintegracao.
            migrationBuilder.CreateTable(
                name: "sis02_mapeamentosintegracaopks",
                schema: "dtk",
                columns: table => new
                {
                    sis01_id = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: false),
                    sis02_id = table.Column<string>(type: "nvarchar(45)", maxLength: 45, nullable: false),
                    sis02_destinotipo = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: false),
                    sis02_origemtipo = table.Column<string>(type: "nvarchar(15)", maxLength: 15, nullable: false),
                    sis02_destinovalor = table.Column<string>(type: "nvarchar(45)", maxLength: 45, nullable: false)
                },
                constraints: table =>
                {
                    // The key is the pair (sis01_id, sis02_id), so the same sis02_id may appear
                    // once under each sis01_id.
                    table.PrimaryKey("PK_sis02_mapeamentosintegracaopks", x => new { x.sis01_id, x.sis02_id });
                });

            // Every column is NOT NULL nvarchar. The key sis03_id, at up to 40 characters, has the
            // same type and length as the sis03_id column of rel01_sis03xlog03, which the foreign
            // key below needs in order to be created.
            migrationBuilder.CreateTable(
                name: "sis03_assinantes",
                schema: "dtk",
                columns: table => new
                {
                    sis03_id = table.Column<string>(type: "nvarchar(40)", maxLength: 40, nullable: false),
                    sis03_chaveautorizacao = table.Column<string>(type: "nvarchar(20)", maxLength: 20, nullable: false),
                    sis03_queryfilters = table.Column<string>(type: "nvarchar(100)", maxLength: 100, nullable: false),
                    sis03_tenantid = table.Column<string>(type: "nvarchar(30)", maxLength: 30, nullable: false),
                    sis03_tipointegracao = table.Column<string>(type: "nvarchar(10)", maxLength: 10, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_sis03_assinantes", x => x.sis03_id);
                });

            // This table is created last because its foreign keys can only be added once
            // log03_payload and sis03_assinantes exist. rel01_reinicios is a NOT NULL int with no
            // default, so inserts must supply it. rel01_datafim is the only nullable column.
            migrationBuilder.CreateTable(
                name: "rel01_sis03xlog03",
                schema: "dtk",
                columns: table => new
                {
                    log03_id = table.Column<long>(type: "bigint", nullable: false),
                    sis03_id = table.Column<string>(type: "nvarchar(40)", maxLength: 40, nullable: false),
                    rel01_datainicio = table.Column<DateTime>(type: "datetime2", nullable: false),
                    rel01_datafim = table.Column<DateTime>(type: "datetime2", nullable: true),
                    rel01_reinicios = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // The key leads with log03_id, so lookups by payload can seek on the key.
                    // Lookups by sis03_id alone cannot, which the index created below covers.
                    table.PrimaryKey("PK_rel01_sis03xlog03", x => new { x.log03_id, x.sis03_id });
                    // With cascade delete, deleting a log03_payload row also deletes every
                    // rel01_sis03xlog03 row that holds its log03_id.
                    table.ForeignKey(
                        name: "FK_rel01_sis03xlog03_log03_payload_log03_id",
                        column: x => x.log03_id,
                        principalSchema: "dtk",
                        principalTable: "log03_payload",
                        principalColumn: "log03_id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a sis03_assinantes row likewise cascades to its rel01_sis03xlog03
                    // rows. Inserting a row whose sis03_id is missing from that table fails.
                    table.ForeignKey(
                        name: "FK_rel01_sis03xlog03_sis03_assinantes_sis03_id",
                        column: x => x.sis03_id,
                        principalSchema: "dtk",
                        principalTable: "sis03_assinantes",
                        principalColumn: "sis03_id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This is a non-unique index on sis03_id, the foreign key column that is not the
            // leading part of the primary key. No matching index is made for log03_id, because the
            // primary key already starts with it.
            migrationBuilder.CreateIndex(
                name: "IX_rel01_sis03xlog03_sis03_id",
                schema: "dtk",
                table: "rel01_sis03xlog03",
                column: "sis03_id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Tables that no other table references can be dropped in any order. rel01_sis03xlog03
            // must be dropped before log03_payload and sis03_assinantes, or SQL Server rejects
            // those drops while the foreign keys still point at them.
            migrationBuilder.DropTable(
                name: "log01_eventos",
                schema: "dtk");

            migrationBuilder.DropTable(
                name: "log02_changetracking",
                schema: "dtk");

            // Dropping this table also removes its two foreign keys and its index, which frees the
            // two referenced tables to be dropped further down.
            migrationBuilder.DropTable(
                name: "rel01_sis03xlog03",
                schema: "dtk");

            migrationBuilder.DropTable(
                name: "rel02_sis01xsis03",
                schema: "dtk");

            migrationBuilder.DropTable(
                name: "sis00_informacoesdosistema",
                schema: "dtk");

            migrationBuilder.DropTable(
                name: "sis01_mapeamentosintegracao",
                schema: "dtk");

            migrationBuilder.DropTable(
                name: "sis02_mapeamentosintegracaopks",
                schema: "dtk");

            // This drop is only possible now that rel01_sis03xlog03 and its foreign key are gone.
            migrationBuilder.DropTable(
                name: "log03_payload",
                schema: "dtk");

            // This is the last referenced table, dropped after its dependent link table. The dtk
            // schema itself is not dropped here.
            migrationBuilder.DropTable(
                name: "sis03_assinantes",
                schema: "dtk");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // These annotations make dtk the default schema for the model. The 128 limit matches
            // SQL Server's maximum identifier length and is the bound for names EF Core builds for
            // keys, indexes and constraints.
            modelBuilder
                .HasDefaultSchema("dtk")
                .HasAnnotation("ProductVersion", "9.0.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // This sets identity columns as the model-wide way SQL Server generates values for
            // numeric keys. Each long key below also repeats the setting on its own property.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Entities are named by their full type name as a string, so this model describes the
            // mapping without loading the entity classes themselves.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.ChangeTrack", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log02_id");

                    // This matches the "SqlServer:Identity" annotation on log02_id in Up. Without
                    // it, EF would expect to supply the key value on insert.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    b.Property<DateTime>("DataHora")
                        .HasColumnType("datetime2")
                        .HasColumnName("log02_datahora");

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

            // Strings marked IsRequired map to the NOT NULL columns in Up. Strings without it,
            // such as Chamada, Excecao and Origem, map to the nullable ones.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Evento", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log01_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // IsUnicode(false) together with a varchar type matches the unicode false
                    // columns created in Up for this table.
                    b.Property<string>("Chamada")
                        .IsUnicode(false)
                        .HasColumnType("varchar(max)")
                        .HasColumnName("log01_chamada");

                    b.Property<DateTime>("DataHora")
                        .HasColumnType("datetime2")
                        .HasColumnName("log01_datahora");

                    b.Property<string>("Estacao")
                        .IsRequired()
                        .IsUnicode(false)
                        .HasMaxLength(50)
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
                        .IsUnicode(false)
                        .HasMaxLength(50)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("log01_nivel");

                    b.Property<string>("Origem")
                        .IsUnicode(false)
                        .HasMaxLength(250)
                        .HasColumnType("varchar(250)")
                        .HasColumnName("log01_origem");

                    b.HasKey("Id");

                    b.ToTable("log01_eventos", "dtk");
                });

            // No value generation is set on this Guid key, in line with the sis00_id column in Up,
            // which has neither identity nor default.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.InformacaoDoSistema", b =>
                {
                    // The property is named Id while the column is sis00_id. HasColumnName is what
                    // links the two, and the same pattern holds for every property below.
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

            // The string key Id maps to sis01_id with a length of 10 characters, and nothing
            // generates it, so callers must set it before saving.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.MapeamentoIntegracao", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("sis01_id");

                    // Because this is a value type, the property is non-nullable without
                    // IsRequired, matching the NOT NULL int column sis01_cargainicialordem.
                    b.Property<int>("CargaInicialOrdem")
                        .HasColumnType("int")
                        .HasColumnName("sis01_cargainicialordem");

                    b.Property<string>("Integracao")
                        .IsRequired()
                        .HasMaxLength(6)
                        .HasColumnType("nvarchar(6)")
                        .HasColumnName("sis01_integracao");

                    b.Property<string>("ParametroDef")
                        .HasMaxLength(250)
                        .HasColumnType("nvarchar(250)")
                        .HasColumnName("sis01_parametrodef");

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

                    // The property name TabelasMonitorados differs from its column,
                    // sis01_tabelasmonitoras. Queries use the property name, and SQL uses the
                    // column.
                    b.Property<string>("TabelasMonitorados")
                        .IsRequired()
                        .HasColumnType("varchar(300)")
                        .HasColumnName("sis01_tabelasmonitoras");

                    b.Property<string>("TriggerFiltro")
                        .HasMaxLength(250)
                        .HasColumnType("nvarchar(250)")
                        .HasColumnName("sis01_triggerfiltro");

                    b.Property<string>("TriggerFiltroSubscriber")
                        .HasColumnType("varchar(MAX)")
                        .HasColumnName("sis01_triggerfiltrosubscriber");

                    b.HasKey("Id");

                    b.ToTable("sis01_mapeamentosintegracao", "dtk");
                });

            // This entity has a composite key of Id, stored in sis01_id, and OrigemValor, stored
            // in sis02_id, matching the two-column primary key in Up.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.MapeamentoIntegracaoPK", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(10)
                        .HasColumnType("nvarchar(10)")
                        .HasColumnName("sis01_id");

                    // The key property OrigemValor is stored in the column sis02_id, not in a
                    // column named after it.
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

                    // The order of key properties here, Id then OrigemValor, matches the column
                    // order of the primary key in Up, (sis01_id, sis02_id).
                    b.HasKey("Id", "OrigemValor");

                    b.ToTable("sis02_mapeamentosintegracaopks", "dtk");
                });

            // The long key uses identity like the other log tables. DataInicio and DataFim are
            // DateTime? to match their nullable columns, while DataCriacao is always set.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Payload", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log03_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // AssinanteId maps to the uniqueidentifier column sis03_id. No relationship is
                    // configured for it anywhere in this model, so EF Core does not navigate or
                    // enforce it.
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

                    b.Property<string>("Hash")
                        .IsRequired()
                        .HasMaxLength(40)
                        .HasColumnType("nvarchar(40)")
                        .HasColumnName("log03_hash");

                    b.HasKey("Id");

                    b.ToTable("log03_payload", "dtk");
                });

            // Neither key part is generated: CargaId and SubscriberId must both be set on each new
            // link row, and together they form its identity.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Relacionamentos.REL01_SIS03XLOG03", b =>
                {
                    // CargaId is stored in log03_id and serves as the foreign key to Payload, as
                    // configured in the relationship block further down.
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

                    // Entity lookups by key need both values in this order, CargaId and then
                    // SubscriberId.
                    b.HasKey("CargaId", "SubscriberId");

                    // This is the model side of the IX_rel01_sis03xlog03_sis03_id index that Up
                    // creates.
                    b.HasIndex("SubscriberId");

                    b.ToTable("rel01_sis03xlog03", "dtk");
                });

            // This entity has a composite key of MapeamentoId and SubscriberId and declares no
            // relationships, matching the table that Up creates without foreign keys.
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

                    // DataCarga is a DateTime stored in the datetime2 column named
                    // sis01_cargainicialordem, as created in Up for rel02_sis01xsis03.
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

                    b.HasKey("MapeamentoId", "SubscriberId");

                    b.ToTable("rel02_sis01xsis03", "dtk");
                });

            // The string key Id, up to 40 characters and stored in sis03_id, is the principal key
            // that REL01_SIS03XLOG03 points at below.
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

            // This second Entity call for the same type adds to the configuration above rather
            // than replacing it. It holds only the relationships, placed after Payload and
            // Subscriber have been defined.
            modelBuilder.Entity("Evnobex.DataTrack.EFModel.Data.Relacionamentos.REL01_SIS03XLOG03", b =>
                {
                    // WithMany with no argument means Payload has no collection navigation back to
                    // its links. IsRequired makes CargaId a non-optional foreign key, and Cascade
                    // matches ReferentialAction.Cascade in Up.
                    b.HasOne("Evnobex.DataTrack.EFModel.Data.Payload", "Carga")
                        .WithMany()
                        .HasForeignKey("CargaId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // The relationship to Subscriber is set up the same way: SubscriberId must
                    // match an existing Subscriber.Id, and deleting that subscriber deletes its
                    // link rows.
                    b.HasOne("Evnobex.DataTrack.EFModel.Data.Subscriber", "Assinante")
                        .WithMany()
                        .HasForeignKey("SubscriberId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // These lines register Assinante and Carga as the navigation properties on the
                    // link entity, which are the names given in the two HasOne calls above.
                    b.Navigation("Assinante");

                    b.Navigation("Carga");
                });
#pragma warning restore 612, 618
        }
    }
}
