/*
 * Extends the fmr schema with tank tables. Up adds a three-character Tipo column to the monitor
 * table. It then creates three child tables: fmr08_tanques, fmr09_descargas and fmr10_medicoes.
 * Each child row points to a monitor through fmr02_id and is removed with that monitor by a
 * cascading delete. Down drops the three tables and then removes the added column.
 * BuildTargetModel describes the whole EF Core model as it stands after Up, in three passes:
 * columns, keys and indexes per entity; then relationships; then the navigations each principal
 * exposes.
 */
namespace Evnobex.FuelMonitor.EFModel.Migrations {
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Metadata.Builders;
    using Microsoft.EntityFrameworkCore.Migrations;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using System;
    
    /// <summary>
    /// DbContext ties this migration to ModelDb. The Migration string is the identifier EF Core
    /// sorts by and records in its history table once applied. Changing it makes an
    /// already-migrated database treat this as a new, unapplied migration and run Up again.
    /// </summary>
    [DbContext(typeof(ModelDb))]
    [Migration("20231023123707_004")]
    public class AddTankDischargeMeasurementTables : Migration {
        /// <summary>
        /// The order matters. The new column comes first, then the three tables whose foreign keys
        /// reference fmr02_monitorescombustivel, then one fmr02_id index per table. Each
        /// CreateIndex names a table, so it can only run after that table exists.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder) {
            // The column is non-nullable, so rows already in fmr02_monitorescombustivel need a
            // value when it is added; defaultValue supplies it for them. Unlike most text columns
            // here it is nvarchar, matching the Tipo mapping in BuildTargetModel, which does not
            // turn Unicode off.
            migrationBuilder.AddColumn<string>(
                name: "fmr02_tipo",
                schema: "fmr",
                table: "fmr02_monitorescombustivel",
                type: "nvarchar(3)",
                maxLength: 3,
                nullable: false,
                defaultValue: "");
            
            // fmr08_id has no identity annotation, so the application must supply its value. The
            // desativado column is created under the name passed in its name argument,
            // "fmr0/_desativado". The anonymous member name fmr0_desativado is only used inside
            // these lambdas.
            migrationBuilder.CreateTable(
                name: "fmr08_tanques",
                schema: "fmr",
                columns: table => new 
                {
                    fmr08_id = table.Column<int>(type: "int", nullable: false),
                    fmr02_id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    fmr08_codigo = table.Column<string>(type: "varchar(3)", unicode: false, maxLength: 3, nullable: false),
                    fmr08_descricao = table.Column<string>(type: "varchar(120)", unicode: false, maxLength: 120, nullable: false),
                    fmr0_desativado = table.Column<bool>(name: "fmr0/_desativado", type: "bit", nullable: false),
                    fmr08_numero = table.Column<string>(type: "varchar(3)", unicode: false, maxLength: 3, nullable: false)
                },
                constraints: table => {
                    // The key order is (fmr08_id, fmr02_id), so tank ids are unique per monitor,
                    // not across the table. For example, (1, monitor A) and (1, monitor B) are two
                    // valid rows, but a second (1, monitor A) is rejected as a duplicate key.
                    table.PrimaryKey("PK_fmr08_tanques", x => new 
                    {
                        x.fmr08_id,
                        x.fmr02_id
                    });
                    // Deleting a monitor row removes its tank rows in the database. The Tanque
                    // relationship in BuildTargetModel declares the same cascade, so EF Core's
                    // tracked deletes agree with the database.
                    table.ForeignKey(
                        name: "FK_fmr08_tanques_fmr02_monitorescombustivel_fmr02_id",
                        column: x => x.fmr02_id,
                        principalSchema: "fmr",
                        principalTable: "fmr02_monitorescombustivel",
                        principalColumn: "fmr02_id",
                        onDelete: ReferentialAction.Cascade);
                });
            
            // Each discharge row pairs initial and final columns for altura, temperatura, volume,
            // volume20c and volumeagua, plus three datetime2 columns. All numeric columns are
            // decimal(18,3): 15 digits before the point and 3 after, so 123456.789 fits but a
            // fourth decimal place cannot be held. fmr09_tanquecodigo is a plain varchar(3) with
            // no foreign key to fmr08_tanques. fmr09_id is an identity with seed 1 and step 1, so
            // inserts must leave it unset.
            migrationBuilder.CreateTable(
                name: "fmr09_descargas",
                schema: "fmr",
                columns: table => new 
                {
                    fmr09_id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    fmr09_alturafinal = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_alturainicial = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_datafinal = table.Column<DateTime>(type: "datetime2", nullable: false),
                    fmr09_datainicial = table.Column<DateTime>(type: "datetime2", nullable: false),
                    fmr09_datamovimento = table.Column<DateTime>(type: "datetime2", nullable: false),
                    fmr02_id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    fmr09_strfull = table.Column<string>(type: "varchar(200)", unicode: false, maxLength: 200, nullable: false),
                    fmr09_temperaturafinal = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_temperaturainicial = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_volume20cfinal = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_volume20cinicial = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_volumeaguafinal = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_volumeaguainicial = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_volumefinal = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_volumeinicial = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_tanquecodigo = table.Column<string>(type: "varchar(3)", unicode: false, maxLength: 3, nullable: false)
                },
                constraints: table => {
                    // The key is the identity alone and does not include the monitor, unlike
                    // fmr08_tanques. Lookups by fmr02_id therefore rely on the separate index
                    // created further down.
                    table.PrimaryKey("PK_fmr09_descargas", x => x.fmr09_id);
                    // The same cascade as the tank table applies: removing a monitor removes all
                    // of its discharge rows.
                    table.ForeignKey(
                        name: "FK_fmr09_descargas_fmr02_monitorescombustivel_fmr02_id",
                        column: x => x.fmr02_id,
                        principalSchema: "fmr",
                        principalTable: "fmr02_monitorescombustivel",
                        principalColumn: "fmr02_id",
                        onDelete: ReferentialAction.Cascade);
                });
            
            // Measurements hold single readings instead of initial/final pairs, again as
            // decimal(18,3) values with a bigint identity key. fmr10_primeiraleitura has a
            // database default of false, so an INSERT that leaves the column out stores false.
            migrationBuilder.CreateTable(
                name: "fmr10_medicoes",
                schema: "fmr",
                columns: table => new 
                {
                    fmr10_id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    fmr10_alturaagua = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr10_alturaproduto = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr10_datamovimento = table.Column<DateTime>(type: "datetime2", nullable: false),
                    fmr02_id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    fmr10_strfull = table.Column<string>(type: "varchar(200)", unicode: false, maxLength: 200, nullable: false),
                    fmr10_temperatura = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr10_volume = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr10_volume20c = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr10_volumeagua = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr10_volumecomplementar = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr10_primeiraleitura = table.Column<bool>(type: "bit", nullable: false, defaultValue: false),
                    fmr10_tanquecodigo = table.Column<string>(type: "varchar(3)", unicode: false, maxLength: 3, nullable: false)
                },
                constraints: table => {
                    table.PrimaryKey("PK_fmr10_medicoes", x => x.fmr10_id);
                    // This foreign key cascades too, so a monitor cannot be deleted while leaving
                    // orphaned measurement rows behind.
                    table.ForeignKey(
                        name: "FK_fmr10_medicoes_fmr02_monitorescombustivel_fmr02_id",
                        column: x => x.fmr02_id,
                        principalSchema: "fmr",
                        principalTable: "fmr02_monitorescombustivel",
                        principalColumn: "fmr02_id",
                        onDelete: ReferentialAction.Cascade);
                });
            
            // The tank key leads with fmr08_id, so it cannot serve a seek on fmr02_id alone. This
            // index covers monitor-filtered queries and the lookups the cascading delete performs.
            migrationBuilder.CreateIndex(
                name: "IX_fmr08_tanques_fmr02_id",
                schema: "fmr",
                table: "fmr08_tanques",
                column: "fmr02_id");
            
            // The discharge key does not contain fmr02_id at all, so without this index, filtering
            // discharges by monitor would scan the table.
            migrationBuilder.CreateIndex(
                name: "IX_fmr09_descargas_fmr02_id",
                schema: "fmr",
                table: "fmr09_descargas",
                column: "fmr02_id");
            
            // This index does the same job for measurements, backing both monitor-filtered reads
            // and the cascade from fmr02_monitorescombustivel.
            migrationBuilder.CreateIndex(
                name: "IX_fmr10_medicoes_fmr02_id",
                schema: "fmr",
                table: "fmr10_medicoes",
                column: "fmr02_id");
        }

        /// <summary>
        /// Reverses Up. Dropping a table also drops its indexes and foreign keys, so no DropIndex
        /// or DropForeignKey calls are needed. All rows in the three tables and all values in
        /// fmr02_tipo are lost when this runs.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder) {
            migrationBuilder.DropTable(
                name: "fmr08_tanques",
                schema: "fmr");
            
            migrationBuilder.DropTable(
                name: "fmr09_descargas",
                schema: "fmr");
            
            migrationBuilder.DropTable(
                name: "fmr10_medicoes",
                schema: "fmr");
            
            // No dropped table references fmr02_tipo, so its place after the table drops is not
            // required by any constraint.
            migrationBuilder.DropColumn(
                name: "fmr02_tipo",
                schema: "fmr",
                table: "fmr02_monitorescombustivel");
        }

        /// <summary>
        /// Describes the complete model after this migration, including entities Up leaves
        /// untouched. Entities are named by string instead of CLR type, so this metadata does not
        /// depend on the current shape of the classes.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder) {
            // fmr becomes the default schema. 128 is SQL Server's identifier length limit, which
            // EF Core uses when it shortens the key and index names it generates.
            modelBuilder
                .HasDefaultSchema("fmr")
                .HasAnnotation("ProductVersion", "7.0.11")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);
            
            // Sets identity as the model-wide strategy for generated integer keys. Each such key
            // below also calls UseIdentityColumn on its own property.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);
            
            // Maps fmr03_abastecimentos, which this migration does not alter. Its foreign key to
            // the monitor is configured in the relationship pass further down.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b => {
                // ValueGeneratedOnAdd together with UseIdentityColumn means EF Core sends no Id on
                // insert and reads back the number the database assigns.
                b.Property<long>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasColumnName("fmr03_id");
                
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));
                
                b.Property<string>("BicoCodigo")
                    .IsRequired()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnType("varchar(3)")
                    .HasColumnName("fmr03_bicocodigo");
                
                b.Property<DateTime>("DataMovimento")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr03_datamovimento");
                
                b.Property<decimal>("EncerranteFinal")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr03_encerrantefinal");
                
                // EncerranteInicial is stored in the column named fmr03_encerranteincial. Raw SQL
                // against this table must use that exact column name, not one derived from the
                // property name.
                b.Property<decimal>("EncerranteInicial")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr03_encerranteincial");
                
                // IdentFid1 is required, while IdentFid2, declared without IsRequired, may be
                // null. Both are limited to 20 non-Unicode characters.
                b.Property<string>("IdentFid1")
                    .IsRequired()
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnType("varchar(20)")
                    .HasColumnName("fmr03_identfid1");
                
                b.Property<string>("IdentFid2")
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnType("varchar(20)")
                    .HasColumnName("fmr03_identfid2");
                
                // MonitorId has no fmr03 prefix. It reuses the monitor's key column name,
                // fmr02_id, as the child tables in this model do.
                b.Property<Guid>("MonitorId")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("fmr02_id");
                
                b.Property<decimal>("Quantidade")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr03_quantidade");
                
                b.Property<string>("StrFull")
                    .IsRequired()
                    .HasMaxLength(200)
                    .IsUnicode(false)
                    .HasColumnType("varchar(200)")
                    .HasColumnName("fmr03_strfull");
                
                b.Property<string>("TipoUso")
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnType("varchar(3)")
                    .HasColumnName("fmr03_tipouso");
                
                // ValorTotal keeps two decimal places while the unit values keep three. A unit
                // value of 10.555 can be stored exactly, but a total of 10.555 cannot.
                b.Property<decimal>("ValorTotal")
                    .HasPrecision(18, 2)
                    .HasColumnType("decimal(18,2)")
                    .HasColumnName("fmr03_valortotal");
                
                b.Property<decimal>("ValorUnitarioOriginal")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr03_valorunitariooriginal");
                
                // The property is spelled ValorUntiario, and code must use that spelling. It maps
                // to the column fmr03_valorunitario.
                b.Property<decimal>("ValorUntiario")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr03_valorunitario");
                
                b.Property<string>("VinculoInfo")
                    .HasMaxLength(60)
                    .IsUnicode(false)
                    .HasColumnType("varchar(60)")
                    .HasColumnName("fmr03_vinculoinfo");
                
                b.HasKey("Id");
                
                // This index backs the MonitorId foreign key declared in the relationship pass.
                b.HasIndex("MonitorId");
                
                b.ToTable("fmr03_abastecimentos", "fmr");
            });
            
            // Maps fmr06_agendamentos with an int identity key. Its MonitorId lives in
            // fmr06_monitorid and has no relationship configured, so no foreign key or cascade
            // ties these rows to a monitor.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Agendamento", b => {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int")
                    .HasColumnName("fmr06_id");
                
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));
                
                // Comando is required. Parametro, MonitorComando and Resposta have no IsRequired
                // call, so they may be null.
                b.Property<string>("Comando")
                    .IsRequired()
                    .HasMaxLength(200)
                    .HasColumnType("nvarchar(200)")
                    .HasColumnName("fmr06_comando");
                
                // DataExecucao is nullable while DataSolicitacao is not, so a row can hold a
                // request time without an execution time.
                b.Property<DateTime?>("DataExecucao")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr06_dataexecucao");
                
                b.Property<DateTime>("DataSolicitacao")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr06_datasolicitacao");
                
                b.Property<string>("MonitorComando")
                    .HasMaxLength(400)
                    .HasColumnType("nvarchar(400)")
                    .HasColumnName("fmr06_monitorcomando");
                
                b.Property<Guid>("MonitorId")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("fmr06_monitorid");
                
                b.Property<string>("Parametro")
                    .HasMaxLength(200)
                    .IsUnicode(false)
                    .HasColumnType("varchar(200)")
                    .HasColumnName("fmr06_parametro");
                
                b.Property<string>("Resposta")
                    .HasMaxLength(400)
                    .HasColumnType("nvarchar(400)")
                    .HasColumnName("fmr06_resposta");
                
                // Status and Tentativas are plain int columns; the model places no range, default
                // or conversion on them.
                b.Property<int>("Status")
                    .HasColumnType("int")
                    .HasColumnName("fmr06_status");
                
                b.Property<int>("Tentativas")
                    .HasColumnType("int")
                    .HasColumnName("fmr06_tentativas");
                
                // Valor gets decimal(18,2) only through its column type. It has no HasPrecision
                // call, unlike the decimal properties of the other entities.
                b.Property<decimal>("Valor")
                    .HasColumnType("decimal(18,2)")
                    .HasColumnName("fmr06_valor");
                
                b.HasKey("Id");
                
                b.ToTable("fmr06_agendamentos", "fmr");
            });
            
            // fmr04_bicos uses the composite key (Id, MonitorId) with no value generation, the
            // same pattern as fmr08_tanques. The application assigns Id, and it only has to be
            // unique within one monitor.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b => {
                b.Property<int>("Id")
                    .HasColumnType("int")
                    .HasColumnName("fmr04_id");
                
                b.Property<Guid>("MonitorId")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("fmr02_id");
                
                b.Property<int>("CasasDecimais")
                    .HasColumnType("int")
                    .HasColumnName("fmr04_casasdecimais");
                
                b.Property<string>("CodigoMonitor")
                    .IsRequired()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnType("varchar(3)")
                    .HasColumnName("fmr04_codigo");
                
                b.Property<bool>("Desativado")
                    .HasColumnType("bit")
                    .HasColumnName("fmr04_desativado");
                
                b.Property<string>("Descricao")
                    .IsRequired()
                    .HasMaxLength(120)
                    .IsUnicode(false)
                    .HasColumnType("varchar(120)")
                    .HasColumnName("fmr04_descricao");
                
                b.Property<string>("Numero")
                    .IsRequired()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnType("varchar(3)")
                    .HasColumnName("fmr04_numero");
                
                // PPAtivacao and PPTimeOut are nullable while PPAtivo is a required bit, so the
                // flag can be stored without either timestamp.
                b.Property<DateTime?>("PPAtivacao")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr04_ppativacao");
                
                b.Property<bool>("PPAtivo")
                    .HasColumnType("bit")
                    .HasColumnName("fmr04_ppativo");
                
                b.Property<DateTime?>("PPTimeOut")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr04_pptimeout");
                
                b.Property<int>("ProdutoId")
                    .HasColumnType("int")
                    .HasColumnName("fmr04_produtoid");
                
                b.Property<int>("Status")
                    .HasColumnType("int")
                    .HasColumnName("fmr04_status");
                
                b.Property<decimal>("TotalQuantidade")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr04_totalquantidade");
                
                b.Property<decimal>("TotalValor")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr04_totalvalor");
                
                b.Property<decimal>("UltimaQuantidade")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr04_ultimaquantidade");
                
                b.Property<decimal>("UltimoValor")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr04_ultimovalor");
                
                // The three ValorLitro_Nivel properties map to columns fmr04_valor_nivel0, 1 and
                // 2, all decimal(18,3).
                b.Property<decimal>("ValorLitro_Nivel0")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr04_valor_nivel0");
                
                b.Property<decimal>("ValorLitro_Nivel1")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr04_valor_nivel1");
                
                b.Property<decimal>("ValorLitro_Nivel2")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr04_valor_nivel2");
                
                // Because Id comes first in this key, the MonitorId index on the next call is what
                // lets EF Core find all nozzles of one monitor without a scan.
                b.HasKey("Id", "MonitorId");
                
                b.HasIndex("MonitorId");
                
                b.ToTable("fmr04_bicos", "fmr");
            });
            
            // fmr07_cartoesidentfid is keyed by a caller-supplied string of up to 20 characters.
            // It has no value generation and no relationship in this model.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.CartaoIdentFid", b => {
                b.Property<string>("Id")
                    .HasMaxLength(20)
                    .HasColumnType("nvarchar(20)")
                    .HasColumnName("fmr07_id");
                
                b.Property<bool>("Desativado")
                    .HasColumnType("bit")
                    .HasColumnName("fmr07_desativado");
                
                b.Property<Guid>("FuncionarioId")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("fmr07_funcionarioid");
                
                b.Property<string>("FuncionarioNome")
                    .IsRequired()
                    .HasMaxLength(60)
                    .HasColumnType("nvarchar(60)")
                    .HasColumnName("fmr07_funcionarionome");
                
                // Nivel and Permissao are required but unbounded nvarchar(max), unlike the
                // length-limited columns next to them.
                b.Property<string>("Nivel")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("fmr07_nivel");
                
                b.Property<string>("Permissao")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("fmr07_permissao");
                
                // PosicaoMemoria is stored in column rel04_posicaomemoria, whose prefix differs
                // from the other fmr07 columns. SQL written against this table must use that name.
                b.Property<string>("PosicaoMemoria")
                    .HasMaxLength(20)
                    .HasColumnType("nvarchar(20)")
                    .HasColumnName("rel04_posicaomemoria");
                
                b.Property<int>("QtdeAbastecimentoAberto")
                    .HasColumnType("int")
                    .HasColumnName("fmr07_qtdeabastecimentoaberto");
                
                b.HasKey("Id");
                
                b.ToTable("fmr07_cartoesidentfid", "fmr");
            });
            
            // Mirrors the fmr09_descargas table created in Up: the same column names, types,
            // precision, lengths and required flags. Its link to MonitorCombustivel is declared in
            // the relationship pass.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Descarga", b => {
                b.Property<long>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasColumnName("fmr09_id");
                
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));
                
                // Every reading property here uses HasPrecision(18, 3) as well as the matching
                // column type, so EF Core sizes its decimal parameters to three places.
                b.Property<decimal>("AlturaFinal")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_alturafinal");
                
                b.Property<decimal>("AlturaInicial")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_alturainicial");
                
                b.Property<DateTime>("DataFinal")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr09_datafinal");
                
                b.Property<DateTime>("DataInicial")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr09_datainicial");
                
                b.Property<DateTime>("DataMovimento")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr09_datamovimento");
                
                b.Property<Guid>("MonitorId")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("fmr02_id");
                
                b.Property<string>("StrFull")
                    .IsRequired()
                    .HasMaxLength(200)
                    .IsUnicode(false)
                    .HasColumnType("varchar(200)")
                    .HasColumnName("fmr09_strfull");
                
                // TanqueCodigo is required and limited to 3 characters, matching
                // fmr09_tanquecodigo. No relationship to Tanque is configured for it.
                b.Property<string>("TanqueCodigo")
                    .IsRequired()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnType("varchar(3)")
                    .HasColumnName("fmr09_tanquecodigo");
                
                b.Property<decimal>("TemperaturaFinal")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_temperaturafinal");
                
                b.Property<decimal>("TemperaturaInicial")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_temperaturainicial");
                
                b.Property<decimal>("Volume20cFinal")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_volume20cfinal");
                
                b.Property<decimal>("Volume20cInicial")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_volume20cinicial");
                
                b.Property<decimal>("VolumeAguaFinal")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_volumeaguafinal");
                
                b.Property<decimal>("VolumeAguaInicial")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_volumeaguainicial");
                
                b.Property<decimal>("VolumeFinal")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_volumefinal");
                
                b.Property<decimal>("VolumeInicial")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_volumeinicial");
                
                b.HasKey("Id");
                
                b.HasIndex("MonitorId");
                
                b.ToTable("fmr09_descargas", "fmr");
            });
            
            // sis00_informacoesdosistema sits in the fmr schema despite its sis00 prefix. Its Guid
            // key has no ValueGeneratedOnAdd, so callers must set Id before inserting.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.InformacaoDoSistema", b => {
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
                
                b.ToTable("sis00_informacoesdosistema", "fmr");
            });
            
            // log01_eventos has a bigint identity key. Mensagem, Nivel and Sessao are required,
            // while Chamada, Excecao and Origem may be null.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.LogEvento", b => {
                b.Property<long>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasColumnName("log01_id");
                
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));
                
                // The varchar(max) text columns set no maximum length in the model, so long call
                // and exception text is not cut to fit a fixed width.
                b.Property<string>("Chamada")
                    .IsUnicode(false)
                    .HasColumnType("varchar(max)")
                    .HasColumnName("log01_chamada");
                
                b.Property<DateTime>("DataHora")
                    .HasColumnType("datetime2")
                    .HasColumnName("log01_datahora");
                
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
                
                b.Property<string>("Sessao")
                    .IsRequired()
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnType("varchar(50)")
                    .HasColumnName("log01_sessao");
                
                b.HasKey("Id");
                
                b.ToTable("log01_eventos", "fmr");
            });
            
            // Mirrors the fmr10_medicoes table from Up, with a bigint identity key and an index on
            // MonitorId.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Medicoes", b => {
                b.Property<long>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasColumnName("fmr10_id");
                
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));
                
                b.Property<decimal>("AlturaAgua")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr10_alturaagua");
                
                b.Property<decimal>("AlturaProduto")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr10_alturaproduto");
                
                b.Property<DateTime>("DataMovimento")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr10_datamovimento");
                
                b.Property<Guid>("MonitorId")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("fmr02_id");
                
                // With ValueGeneratedOnAdd and HasDefaultValue(false), EF Core omits this column
                // from an INSERT while the property still holds false, and the database default
                // fills it in. Because that default is also false, the stored result is the same
                // either way. A value of true is sent explicitly.
                b.Property<bool>("PrimeiraLeitura")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasColumnName("fmr10_primeiraleitura")
                    .HasDefaultValue(false);
                
                b.Property<string>("StrFull")
                    .IsRequired()
                    .HasMaxLength(200)
                    .IsUnicode(false)
                    .HasColumnType("varchar(200)")
                    .HasColumnName("fmr10_strfull");
                
                b.Property<string>("TanqueCodigo")
                    .IsRequired()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnType("varchar(3)")
                    .HasColumnName("fmr10_tanquecodigo");
                
                b.Property<decimal>("Temperatura")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr10_temperatura");
                
                b.Property<decimal>("Volume")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr10_volume");
                
                b.Property<decimal>("Volume20c")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr10_volume20c");
                
                b.Property<decimal>("VolumeAgua")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr10_volumeagua");
                
                b.Property<decimal>("VolumeComplementar")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr10_volumecomplementar");
                
                b.HasKey("Id");
                
                b.HasIndex("MonitorId");
                
                b.ToTable("fmr10_medicoes", "fmr");
            });
            
            // fmr02_monitorescombustivel is the principal for Abastecimento, Bico, Descarga,
            // Medicoes and Tanque rows, and is itself a dependent of Protocolo.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b => {
                // A Guid key marked ValueGeneratedOnAdd, with no identity strategy, is filled in
                // by EF Core on the client when the monitor is added. This happens before the
                // INSERT is sent.
                b.Property<Guid>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("fmr02_id");
                
                // The four boolean flags with HasDefaultValue(false) follow the same insert rule
                // as PrimeiraLeitura: a false value is omitted and the database default, also
                // false, fills it.
                b.Property<bool>("AdotarDataHoraPC")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasColumnName("fmr02_adotardatahorapc")
                    .HasDefaultValue(false);
                
                b.Property<bool>("BufferAtivo")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasColumnName("fmr02_bufferativo")
                    .HasDefaultValue(false);
                
                // Codigo allows 2 characters, Descricao 25 and Endereco 35. All three are required
                // and non-Unicode.
                b.Property<string>("Codigo")
                    .IsRequired()
                    .HasMaxLength(2)
                    .IsUnicode(false)
                    .HasColumnType("varchar(2)")
                    .HasColumnName("fmr02_codigo");
                
                b.Property<bool>("Desativado")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasColumnName("fmr02_desativado")
                    .HasDefaultValue(false);
                
                b.Property<string>("Descricao")
                    .IsRequired()
                    .HasMaxLength(25)
                    .IsUnicode(false)
                    .HasColumnType("varchar(25)")
                    .HasColumnName("fmr02_descricao");
                
                b.Property<string>("Endereco")
                    .IsRequired()
                    .HasMaxLength(35)
                    .IsUnicode(false)
                    .HasColumnType("varchar(35)")
                    .HasColumnName("fmr02_endereco");
                
                b.Property<bool>("PermiteIdentificadorSemFuncionario")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasColumnName("fmr02_permiteidentificadorsemfuncionario")
                    .HasDefaultValue(false);
                
                b.Property<int>("Porta")
                    .HasColumnType("int")
                    .HasColumnName("fmr02_porta");
                
                // ProtocoloId is stored in fmr01_id, the same name as the Protocolo key column,
                // and serves as the foreign key declared in the relationship pass.
                b.Property<short>("ProtocoloId")
                    .HasColumnType("smallint")
                    .HasColumnName("fmr01_id");
                
                // Tipo is the column Up adds. It is required and three characters long, and it is
                // nvarchar because IsUnicode(false) is not applied here.
                b.Property<string>("Tipo")
                    .IsRequired()
                    .HasMaxLength(3)
                    .HasColumnType("nvarchar(3)")
                    .HasColumnName("fmr02_tipo");
                
                b.Property<string>("TipoComunicacao")
                    .IsRequired()
                    .HasMaxLength(6)
                    .IsUnicode(false)
                    .HasColumnType("varchar(6)")
                    .HasColumnName("fmr02_tipocomunicacao");
                
                b.HasKey("Id");
                
                b.HasIndex("ProtocoloId");
                
                b.ToTable("fmr02_monitorescombustivel", "fmr");
            });
            
            // Keyed by (ProdutoId, IdentificadorId) with neither part generated, so there is one
            // row per product and identifier pair. No relationship links these rows to other
            // entities in this model.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.PrecoPersonalizado", b => {
                b.Property<int>("ProdutoId")
                    .HasColumnType("int")
                    .HasColumnName("fmr05_produtoid");
                
                // IdentificadorId is part of the key, so EF Core treats it as required even though
                // it has no IsRequired call.
                b.Property<string>("IdentificadorId")
                    .HasMaxLength(20)
                    .HasColumnType("nvarchar(20)")
                    .HasColumnName("fmr05_identificadorid");
                
                b.Property<int>("CasasDecimais")
                    .HasColumnType("int")
                    .HasColumnName("fmr05_casasdecimais");
                
                b.Property<int>("Nivel")
                    .HasColumnType("int")
                    .HasColumnName("fmr05_nivel");
                
                b.Property<int>("TipoValor")
                    .HasColumnType("int")
                    .HasColumnName("fmr05_tipovalor");
                
                b.Property<decimal>("Valor")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr05_valor");
                
                b.HasKey("ProdutoId", "IdentificadorId");
                
                b.ToTable("fmr05_precopersonalizado", "fmr");
            });
            
            // The key is a smallint identity, so the table can number at most 32,767 protocols
            // from a seed of 1.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b => {
                b.Property<short>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("smallint")
                    .HasColumnName("fmr01_id");
                
                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<short>("Id"));
                
                b.Property<string>("Nome")
                    .IsRequired()
                    .HasMaxLength(25)
                    .IsUnicode(false)
                    .HasColumnType("varchar(25)")
                    .HasColumnName("fmr01_nome");
                
                b.Property<string>("Tipo")
                    .IsRequired()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnType("varchar(3)")
                    .HasColumnName("fmr01_tipo");
                
                b.HasKey("Id");
                
                b.ToTable("fmr01_protocolosmonitorcombustivel", "fmr");
            });
            
            // Mirrors the fmr08_tanques table from Up: an application-assigned Id that is unique
            // per monitor through the composite key.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b => {
                b.Property<int>("Id")
                    .HasColumnType("int")
                    .HasColumnName("fmr08_id");
                
                b.Property<Guid>("MonitorId")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("fmr02_id");
                
                b.Property<string>("CodigoMonitor")
                    .IsRequired()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnType("varchar(3)")
                    .HasColumnName("fmr08_codigo");
                
                // Desativado maps to "fmr0/_desativado", the exact name Up gives the column. The
                // two must stay identical, or EF Core queries will name a column the table does
                // not have.
                b.Property<bool>("Desativado")
                    .HasColumnType("bit")
                    .HasColumnName("fmr0/_desativado");
                
                b.Property<string>("Descricao")
                    .IsRequired()
                    .HasMaxLength(120)
                    .IsUnicode(false)
                    .HasColumnType("varchar(120)")
                    .HasColumnName("fmr08_descricao");
                
                b.Property<string>("Numero")
                    .IsRequired()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnType("varchar(3)")
                    .HasColumnName("fmr08_numero");
                
                b.HasKey("Id", "MonitorId");
                
                b.HasIndex("MonitorId");
                
                b.ToTable("fmr08_tanques", "fmr");
            });
            
            // The relationship pass revisits entities already mapped above. EF Core merges
            // repeated Entity calls for the same name into one configuration.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b => {
                // Each Abastecimento requires a monitor. With Cascade, deleting a tracked monitor
                // through EF Core also marks its loaded Abastecimento entities as deleted. The
                // WithMany string must match the collection listed in the navigation pass below.
                b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                    .WithMany("Abastecimentos")
                    .HasForeignKey("MonitorId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
                
                // Confirms Monitor as the reference navigation on the dependent side of this
                // relationship.
                b.Navigation("Monitor");
            });
            
            // Nozzles follow the same required, cascading link to their monitor, here pairing
            // MonitorId with the Bicos collection.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b => {
                b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                    .WithMany("Bicos")
                    .HasForeignKey("MonitorId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
                
                b.Navigation("Monitor");
            });
            
            // This matches the database foreign key on fmr09_descargas created in Up, cascade
            // included.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Descarga", b => {
                b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                    .WithMany("Descargas")
                    .HasForeignKey("MonitorId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
                
                b.Navigation("Monitor");
            });
            
            // This matches the fmr10_medicoes foreign key from Up. The collection on
            // MonitorCombustivel is also named Medicoes.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Medicoes", b => {
                b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                    .WithMany("Medicoes")
                    .HasForeignKey("MonitorId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
                
                b.Navigation("Monitor");
            });
            
            // Cascade from Protocolo means deleting a protocol through EF Core removes its tracked
            // monitors, and through their own cascades, their loaded children.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b => {
                b.HasOne("Evnobex.FuelMonitor.BaseModels.Protocolo", "Protocolo")
                    .WithMany("Monitores")
                    .HasForeignKey("ProtocoloId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
                
                b.Navigation("Protocolo");
            });
            
            // This matches the composite-keyed fmr08_tanques foreign key from Up, with MonitorId
            // as both part of the key and the foreign key.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b => {
                b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                    .WithMany("Tanques")
                    .HasForeignKey("MonitorId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();
                
                b.Navigation("Monitor");
            });
            
            // Lists the five collections on MonitorCombustivel, one for each dependent
            // relationship declared above. Each name must match the WithMany string used there.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b => {
                b.Navigation("Abastecimentos");
                
                b.Navigation("Bicos");
                
                b.Navigation("Descargas");
                
                b.Navigation("Medicoes");
                
                b.Navigation("Tanques");
            });
            
            // Monitores is the only collection on Protocolo, the inverse of MonitorCombustivel's
            // ProtocoloId foreign key.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b => {
                b.Navigation("Monitores");
            });
        }
    }
}
