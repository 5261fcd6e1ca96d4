/*
 * Extends the fuel-monitor schema on SQL Server through an EF Core migration. Up creates
 * fmr08_tanques, a table of tanks that belong to rows of fmr02_monitorescombustivel. It then
 * creates two child tables, fmr09_descargas and fmr10_medicoes, each pointing at a tank, and
 * finally indexes each new foreign-key column. Down drops the three tables, children before the
 * parent. BuildTargetModel does not touch the database: it describes the whole entity model as it
 * stands once this migration has run, and EF Core compares that description with the next model
 * change.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Evnobex.FuelMonitor.EFModel;

#nullable disable

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    /// <summary>
    /// Binds the migration to the ModelDb context, so the EF Core tools and Database.Migrate apply
    /// it only for that context. The id in the Migration attribute is the key EF Core writes to its
    /// history table, and it orders migrations by that id.
    /// </summary>
    [DbContext(typeof(ModelDb))]
    [Migration("20240125073304_007")]
    public class CreateTankTables : Migration
    {
        /// <summary>
        /// The runner executes these six steps in the order written. fmr08_tanques must be created
        /// first because the other two tables declare foreign keys into it.
        /// fmr02_monitorescombustivel must already exist in schema fmr when Up runs, since the
        /// first table references its fmr02_id.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // fmr08_id is a uniqueidentifier with no default and no identity, so every insert must
            // carry its own key value. Among the data columns only fmr08_estoque accepts null. The
            // code and number columns are non-Unicode varchar(3), so under SQL Server's default
            // settings a value of four or more characters is refused rather than stored.
            migrationBuilder.CreateTable(
                name: "fmr08_tanques",
                schema: "fmr",
                columns: table => new
                {
                    fmr08_id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    fmr08_codigo = table.Column<string>(type: "varchar(3)", unicode: false, maxLength: 3, nullable: false),
                    fmr08_descricao = table.Column<string>(type: "varchar(120)", unicode: false, maxLength: 120, nullable: false),
                    fmr08_desativado = table.Column<bool>(type: "bit", nullable: false),
                    fmr08_estoque = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: true),
                    fmr08_numero = table.Column<string>(type: "varchar(3)", unicode: false, maxLength: 3, nullable: false),
                    fmr02_id = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    // The primary key covers fmr08_id alone. Nothing in this migration makes
                    // fmr08_codigo or fmr08_numero unique, either within one monitor or across the
                    // table.
                    table.PrimaryKey("PK_fmr08_tanques", x => x.fmr08_id);
                    // With cascade, deleting a monitor row deletes its tanks in the database, and
                    // through the two foreign keys below also their fmr09 and fmr10 rows, two
                    // levels deep. fmr02_id is not nullable, so every tank must point at an
                    // existing monitor.
                    table.ForeignKey(
                        name: "FK_fmr08_tanques_fmr02_monitorescombustivel_fmr02_id",
                        column: x => x.fmr02_id,
                        principalSchema: "fmr",
                        principalTable: "fmr02_monitorescombustivel",
                        principalColumn: "fmr02_id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each row holds paired ...inicial and ...final columns for height, date, temperature,
            // volume, volume20c and water volume. All of them are required, and fmr09_datasync is
            // the only nullable column. fmr09_tanquecodigo sits beside the fmr08_id foreign key,
            // and the schema does not check that it matches the referenced tank's fmr08_codigo.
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
                    fmr09_datasync = table.Column<DateTime>(type: "datetime2", nullable: true),
                    fmr09_strfull = table.Column<string>(type: "varchar(200)", unicode: false, maxLength: 200, nullable: false),
                    fmr09_tanquecodigo = table.Column<string>(type: "varchar(3)", unicode: false, maxLength: 3, nullable: false),
                    fmr08_id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    fmr09_temperaturafinal = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_temperaturainicial = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_volume20cfinal = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_volume20cinicial = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_volumeaguafinal = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_volumeaguainicial = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_volumefinal = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr09_volumeinicial = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false)
                },
                constraints: table =>
                {
                    // The key is the surrogate id only, so the same tank, dates and readings can
                    // be stored twice as two separate rows.
                    table.PrimaryKey("PK_fmr09_descargas", x => x.fmr09_id);
                    // Deleting a tank removes all of its fmr09_descargas rows. fmr08_id is
                    // required, so a row cannot be inserted before its tank exists.
                    table.ForeignKey(
                        name: "FK_fmr09_descargas_fmr08_tanques_fmr08_id",
                        column: x => x.fmr08_id,
                        principalSchema: "fmr",
                        principalTable: "fmr08_tanques",
                        principalColumn: "fmr08_id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This table has the same identity key, tank reference and nullable fmr09-style sync
            // column as the table above, but it stores single readings instead of start and end
            // pairs. fmr10_primeiraleitura has a database default of false, so an insert that
            // omits it stores 0.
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
                    fmr10_datasync = table.Column<DateTime>(type: "datetime2", nullable: true),
                    fmr10_primeiraleitura = table.Column<bool>(type: "bit", nullable: false, defaultValue: false),
                    fmr10_strfull = table.Column<string>(type: "varchar(200)", unicode: false, maxLength: 200, nullable: false),
                    fmr10_tanquecodigo = table.Column<string>(type: "varchar(3)", unicode: false, maxLength: 3, nullable: false),
                    fmr08_id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    fmr10_temperatura = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr10_volume = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr10_volume20c = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr10_volumeagua = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr10_volumecomplementar = table.Column<decimal>(type: "decimal(18,3)", precision: 18, scale: 3, nullable: false)
                },
                constraints: table =>
                {
                    // Like fmr09, this table is keyed by the identity id alone, and the schema
                    // allows duplicate readings.
                    table.PrimaryKey("PK_fmr10_medicoes", x => x.fmr10_id);
                    // This is the second cascade from fmr08_tanques. A tank delete therefore
                    // removes both its fmr09 and fmr10 rows in the same statement.
                    table.ForeignKey(
                        name: "FK_fmr10_medicoes_fmr08_tanques_fmr08_id",
                        column: x => x.fmr08_id,
                        principalSchema: "fmr",
                        principalTable: "fmr08_tanques",
                        principalColumn: "fmr08_id",
                        onDelete: ReferentialAction.Cascade);
                });

            // SQL Server does not index foreign-key columns on its own. Without these three
            // non-unique indexes, finding a monitor's tanks or a tank's rows, and each cascading
            // delete, would have to scan the whole child table.
            migrationBuilder.CreateIndex(
                name: "IX_fmr08_tanques_fmr02_id",
                schema: "fmr",
                table: "fmr08_tanques",
                column: "fmr02_id");

            // Serves joins from fmr09_descargas to its tank and the cascade fired by a tank
            // delete.
            migrationBuilder.CreateIndex(
                name: "IX_fmr09_descargas_fmr08_id",
                schema: "fmr",
                table: "fmr09_descargas",
                column: "fmr08_id");

            // Serves joins from fmr10_medicoes to its tank and the cascade fired by a tank delete.
            migrationBuilder.CreateIndex(
                name: "IX_fmr10_medicoes_fmr08_id",
                schema: "fmr",
                table: "fmr10_medicoes",
                column: "fmr08_id");
        }

        /// <summary>
        /// Reverses Up. Dropping a table also removes its indexes, keys and all stored rows, so
        /// rolling this migration back discards every tank, fmr09 row and fmr10 row.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "fmr09_descargas",
                schema: "fmr");

            // fmr09 and fmr10 do not reference each other, so they may be dropped in either order.
            // Both must go before fmr08_tanques, because a table that is still referenced by a
            // foreign key cannot be dropped.
            migrationBuilder.DropTable(
                name: "fmr10_medicoes",
                schema: "fmr");

            // This drop also removes the foreign key to fmr02_monitorescombustivel, leaving that
            // table as it was before Up.
            migrationBuilder.DropTable(
                name: "fmr08_tanques",
                schema: "fmr");
        }

        /// <summary>
        /// Entities are named by string rather than by CLR type, so this method compiles and stays
        /// unchanged even when the model classes are later edited. It must match what Up produces
        /// column for column; a mismatch would make the next migration try to change the database
        /// to close the gap.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Tables mapped without a schema fall into fmr, although every ToTable below passes
            // fmr explicitly. The value 128 is SQL Server's identifier limit, and EF Core shortens
            // generated key and index names that would exceed it.
            modelBuilder
                .HasDefaultSchema("fmr")
                .HasAnnotation("ProductVersion", "7.0.14")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the default strategy for integer keys generated on add, and each such
            // key below repeats it through UseIdentityColumn. Bico.Id is an int with neither call
            // nor ValueGeneratedOnAdd, so its values must come from the application.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Maps to fmr03_abastecimentos with a bigint identity key. MonitorId reuses the column
            // name fmr02_id, the same name as the monitor table's key, and it is the foreign key
            // configured in the relationship block further down.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr03_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // A required non-Unicode string of at most 3 characters, the same shape as the
                    // tank and Bico code columns.
                    b.Property<string>("BicoCodigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr03_bicocodigo");

                    b.Property<DateTime>("DataMovimento")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr03_datamovimento");

                    // decimal(18,3) holds 15 digits before the point and 3 after, so the largest
                    // value is 999999999999999.999. A value such as 1234.5678 keeps only three
                    // decimals.
                    b.Property<decimal>("EncerranteFinal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_encerrantefinal");

                    b.Property<decimal>("EncerranteInicial")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_encerranteincial");

                    // IdentFid1 is required and IdentFid2 is optional, and both are up to 20
                    // characters. No relationship to the card table is configured in this model,
                    // so neither value is checked against fmr07_cartoesidentfid.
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

                    // ValorTotal is the only decimal in this model with scale 2, so it keeps two
                    // decimals while the unit values keep three; a total of 10.125 loses its last
                    // digit.
                    b.Property<decimal>("ValorTotal")
                        .HasPrecision(18, 2)
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("fmr03_valortotal");

                    b.Property<decimal>("ValorUnitarioOriginal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_valorunitariooriginal");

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

                    // Backs the Monitor relationship and the cascade from fmr02 rows.
                    b.HasIndex("MonitorId");

                    b.ToTable("fmr03_abastecimentos", "fmr");
                });

            // A stand-alone table with an identity key and two required strings of at most 200
            // characters. It has no foreign keys or extra indexes, so its rows are not removed by
            // any cascade.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.AbastecimentoIgnorado", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr11_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    b.Property<string>("Motivo")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr11_motivo");

                    b.Property<string>("StrFull")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr11_strfull");

                    b.HasKey("Id");

                    b.ToTable("fmr11_abastecimentosignorados", "fmr");
                });

            // Maps to fmr06_agendamentos with an int identity key. Its MonitorId is stored in
            // fmr06_monitorid, and no relationship is configured for it, so the database does not
            // check that the monitor exists or remove rows when a monitor is deleted.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Agendamento", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("fmr06_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    // Comando, MonitorComando and Resposta are nvarchar and keep Unicode text,
                    // while Parametro is non-Unicode varchar.
                    b.Property<string>("Comando")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)")
                        .HasColumnName("fmr06_comando");

                    // DataExecucao is nullable while DataSolicitacao is required, so a row can
                    // exist before it has an execution date.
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

                    // Status and Tentativas are plain ints with no database default or range
                    // check. Whatever values the application writes are stored as they are.
                    b.Property<int>("Status")
                        .HasColumnType("int")
                        .HasColumnName("fmr06_status");

                    b.Property<int>("Tentativas")
                        .HasColumnType("int")
                        .HasColumnName("fmr06_tentativas");

                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr06_valor");

                    b.HasKey("Id");

                    b.ToTable("fmr06_agendamentos", "fmr");
                });

            // Maps to fmr04_bicos. The key is neither identity nor generated on add, so each
            // insert must supply both Id and MonitorId.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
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

                    // The three PP properties are a flag plus two nullable dates, so rows without
                    // those dates store null.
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

                    // The totals and last values use scale 3 like the three ValorLitro_Nivel
                    // columns below, unlike ValorTotal in fmr03.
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

                    // Composite key: the same Id may appear under different monitors but not twice
                    // under one. Because Id leads the key, a search by MonitorId alone cannot seek
                    // on it, which is why the separate index below exists.
                    b.HasKey("Id", "MonitorId");

                    b.HasIndex("MonitorId");

                    b.ToTable("fmr04_bicos", "fmr");
                });

            // Maps to fmr07_cartoesidentfid with an nvarchar(20) string key that the application
            // must supply. Nivel and Permissao are required nvarchar(max) columns with no length
            // limit.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.CartaoIdentFid", b =>
                {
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

                    b.Property<string>("Nivel")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_nivel");

                    b.Property<string>("Permissao")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_permissao");

                    // PosicaoMemoria maps to a column with the rel04_ prefix instead of fmr07_, so
                    // raw SQL must use that exact name.
                    b.Property<string>("PosicaoMemoria")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("rel04_posicaomemoria");

                    // A plain int with no default, so new rows store whatever the application
                    // sets, 0 if left unassigned.
                    b.Property<int>("QtdeAbastecimentoAberto")
                        .HasColumnType("int")
                        .HasColumnName("fmr07_qtdeabastecimentoaberto");

                    b.HasKey("Id");

                    b.ToTable("fmr07_cartoesidentfid", "fmr");
                });

            // Mirrors the fmr09_descargas table created in Up, property by property, including the
            // identity key and the nullable DataSync.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Descarga", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr09_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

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

                    b.Property<DateTime?>("DataSync")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr09_datasync");

                    b.Property<string>("StrFull")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr09_strfull");

                    b.Property<string>("TanqueCodigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr09_tanquecodigo");

                    // TanqueId maps to the fmr08_id column. It is the foreign key configured in
                    // the relationship block below, and the index further down is built on it.
                    b.Property<Guid>("TanqueId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr08_id");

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

                    b.HasIndex("TanqueId");

                    b.ToTable("fmr09_descargas", "fmr");
                });

            // Maps to sis00_informacoesdosistema with a Guid key that is not generated, so the
            // caller sets Id. All three strings are optional non-Unicode varchar columns.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.InformacaoDoSistema", b =>
                {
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

            // Maps to log01_eventos with a bigint identity key. Chamada, Excecao and Mensagem are
            // varchar(max) without a length cap, and only Mensagem among them is required.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.LogEvento", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log01_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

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

            // Mirrors the fmr10_medicoes table created in Up, with the same identity key and tank
            // foreign key.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Medicao", b =>
                {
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

                    b.Property<DateTime?>("DataSync")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr10_datasync");

                    // Combined with ValueGeneratedOnAdd and a default of false, EF Core treats
                    // false as unset: it leaves the column out and lets the database default fill
                    // it. Both paths store false, and only true is sent explicitly.
                    b.Property<bool>("PrimeiraLeitura")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("fmr10_primeiraleitura");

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

                    b.Property<Guid>("TanqueId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr08_id");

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

                    b.HasIndex("TanqueId");

                    b.ToTable("fmr10_medicoes", "fmr");
                });

            // Maps to fmr02_monitorescombustivel. Its Guid key is generated on add, so EF Core
            // creates the value on the client when an inserted entity has none.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    // AdotarDataHoraPC, BufferAtivo, Desativado and
                    // PermiteIdentificadorSemFuncionario each get a database default of false and
                    // follow the same omit-when-false pattern as PrimeiraLeitura.
                    b.Property<bool>("AdotarDataHoraPC")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("fmr02_adotardatahorapc");

                    b.Property<bool>("BufferAtivo")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("fmr02_bufferativo");

                    // Codigo is limited to 2 characters, while the codes of tanks, Bico rows and
                    // fmr03 rows allow 3.
                    b.Property<string>("Codigo")
                        .IsRequired()
                        .HasMaxLength(2)
                        .IsUnicode(false)
                        .HasColumnType("varchar(2)")
                        .HasColumnName("fmr02_codigo");

                    b.Property<bool>("Desativado")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("fmr02_desativado");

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

                    // IdSistema is a nullable Guid with no relationship configured, so it is not
                    // checked against sis00_informacoesdosistema.
                    b.Property<Guid?>("IdSistema")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("sis00_idsistema");

                    b.Property<bool>("PermiteIdentificadorSemFuncionario")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("fmr02_permiteidentificadorsemfuncionario");

                    b.Property<int>("Porta")
                        .HasColumnType("int")
                        .HasColumnName("fmr02_porta");

                    // ProtocoloId is a short so that it matches Protocolo's smallint key. The
                    // index on it backs the Protocolo relationship below.
                    b.Property<short>("ProtocoloId")
                        .HasColumnType("smallint")
                        .HasColumnName("fmr01_id");

                    // Tipo here is nvarchar(3), while Protocolo.Tipo is non-Unicode varchar(3).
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

            // The composite key allows one price row per product and identifier pair. Neither part
            // is generated or linked by a relationship in this model.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.PrecoPersonalizado", b =>
                {
                    b.Property<int>("ProdutoId")
                        .HasColumnType("int")
                        .HasColumnName("fmr05_produtoid");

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

            // The key is a smallint identity, so protocol ids stop at 32767.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
                {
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

            // Mirrors fmr08_tanques from Up. The Guid Id is not generated on add, which matches
            // the table having no default, and CodigoMonitor maps to fmr08_codigo.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr08_id");

                    b.Property<string>("CodigoMonitor")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr08_codigo");

                    b.Property<bool>("Desativado")
                        .HasColumnType("bit")
                        .HasColumnName("fmr08_desativado");

                    b.Property<string>("Descricao")
                        .IsRequired()
                        .HasMaxLength(120)
                        .IsUnicode(false)
                        .HasColumnType("varchar(120)")
                        .HasColumnName("fmr08_descricao");

                    // The only nullable decimal in this entity, matching the nullable
                    // fmr08_estoque column.
                    b.Property<decimal?>("Estoque")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr08_estoque");

                    b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    b.Property<string>("Numero")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr08_numero");

                    b.HasKey("Id");

                    b.HasIndex("MonitorId");

                    b.ToTable("fmr08_tanques", "fmr");
                });

            // The blocks that follow configure relationships. Each dependent points at its
            // principal through HasOne and WithMany, and every link is required and cascades, so
            // EF Core deletes tracked dependents together with their principal.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    // Links Abastecimento.MonitorId to a monitor. Deleting the monitor deletes its
                    // fmr03 rows.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Abastecimentos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
                    // Bico rows cascade from their monitor, and MonitorId is also part of Bico's
                    // key, so it cannot change without replacing the row.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Bicos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Descarga", b =>
                {
                    // This is the link Up creates as FK_fmr09_descargas_fmr08_tanques_fmr08_id.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Tanque", "Tanque")
                        .WithMany("Descargas")
                        .HasForeignKey("TanqueId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Tanque");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Medicao", b =>
                {
                    // This is the link Up creates as FK_fmr10_medicoes_fmr08_tanques_fmr08_id.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Tanque", "Tanque")
                        .WithMany("Medicoes")
                        .HasForeignKey("TanqueId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Tanque");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    // In this model, deleting a Protocolo cascades to its monitors, from each
                    // monitor to its fmr03, Bico and tank rows, and from each tank to its fmr09
                    // and fmr10 rows.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Protocolo", "Protocolo")
                        .WithMany("Monitores")
                        .HasForeignKey("ProtocoloId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Protocolo");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
                {
                    // This is the link Up creates as
                    // FK_fmr08_tanques_fmr02_monitorescombustivel_fmr02_id.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Tanques")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            // Declares the collection side of the three relationships that point at a monitor. The
            // names must match the WithMany names used above.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    b.Navigation("Abastecimentos");

                    b.Navigation("Bicos");

                    b.Navigation("Tanques");
                });

            // The inverse of the Protocolo relationship above.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
                {
                    b.Navigation("Monitores");
                });

            // Declares the tank's collections. Descargas and Medicoes pair with the WithMany names
            // in the fmr09 and fmr10 relationship blocks.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
                {
                    b.Navigation("Descargas");

                    b.Navigation("Medicoes");
                });
#pragma warning restore 612, 618
        }
    }
}
