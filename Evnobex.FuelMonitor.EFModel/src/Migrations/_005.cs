/*
 * Records one schema step for the ModelDb context and the full model that results from it. Up
 * creates the fmr.fmr11_abastecimentosignorados table, which has an identity key and two required
 * varchar(200) columns, and Down drops it again. BuildTargetModel describes all 13 entity types as
 * they stand after this step: first their columns, keys and indexes, then in later blocks the
 * relationships that tie most of them to MonitorCombustivel and Protocolo. Entity types are named
 * by string, so this description does not depend on the current CLR classes. Every builder call
 * returns a builder for chaining, and the discards only ignore those return values.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to ModelDb, and the Migration attribute gives
    /// the id that EF sorts migrations by and stores in its history table once Up has run. Changing
    /// the id makes EF treat the migration as not yet applied.
    /// </summary>
    [DbContext(typeof(ModelDb))]
    [Migration("20231204231545_005")]
    public class _005 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Creates the only table added by this step. The table has no foreign key, so its rows
            // stand alone and are not removed when a monitor or protocol is deleted.
            _ = migrationBuilder.CreateTable("fmr11_abastecimentosignorados",
                table => new
                {
                    fmr11_id = table.Column<long>(type: "bigint", nullable: false).Annotation("SqlServer:Identity", "1, 1"),
                    fmr11_motivo = table.Column<string>(type: "varchar(200)", unicode: false, maxLength: 200, nullable: false),
                    fmr11_strfull = table.Column<string>(type: "varchar(200)", unicode: false, maxLength: 200, nullable: false)
                },
                 schema: "fmr",
                 constraints: table =>
                 {
                     // The primary key constraint is named here so that the drop in Down and any
                     // later migration refer to the same constraint.
                     _ = table.PrimaryKey("PK_fmr11_abastecimentosignorados", x => x.fmr11_id);
                 });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up by dropping the table, and every row stored in it is lost with it. The
            // table name and schema must match the ones Up used.
            _ = migrationBuilder.DropTable("fmr11_abastecimentosignorados", "fmr");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Tables that are mapped without a schema go to fmr, although every ToTable call below
            // passes fmr explicitly. The identifier limit of 128 is the one SQL Server enforces on
            // names.
            _ = modelBuilder
                .HasDefaultSchema("fmr")
                .HasAnnotation("ProductVersion", "7.0.13")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes identity columns the default strategy for integer keys that are marked as
            // generated on add.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Column mapping for Abastecimento. Its relationship to MonitorCombustivel is
            // configured in a later block for the same entity name.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    // The key is bigint and generated on add, so EF leaves it out of the INSERT
                    // and reads the identity value back afterward.
                    _ = b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr03_id");

                    // Turns the key into a SQL Server identity column, which is what lets the
                    // database supply the id from the previous line.
                    _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // The code is required and limited to 3 non-Unicode characters, and it is
                    // stored without any foreign key to the bico table.
                    _ = b.Property<string>("BicoCodigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr03_bicocodigo");

                    // datetime2 stores the full DateTime range and precision without the narrower
                    // limits of the older datetime type.
                    _ = b.Property<DateTime>("DataMovimento")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr03_datamovimento");

                    // decimal(18,3) allows 15 digits before the point and 3 after it. For example,
                    // 123456.789 fits, while 10^15 does not.
                    _ = b.Property<decimal>("EncerranteFinal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_encerrantefinal");

                    // The property maps to the column name exactly as written here. Any code that
                    // queries this table directly must use that same spelling.
                    _ = b.Property<decimal>("EncerranteInicial")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_encerranteincial");

                    // IdentFid1 is required and IdentFid2 on the next line is optional. Both are
                    // limited to 20 non-Unicode characters.
                    _ = b.Property<string>("IdentFid1")
                        .IsRequired()
                        .HasMaxLength(20)
                        .IsUnicode(false)
                        .HasColumnType("varchar(20)")
                        .HasColumnName("fmr03_identfid1");

                    _ = b.Property<string>("IdentFid2")
                        .HasMaxLength(20)
                        .IsUnicode(false)
                        .HasColumnType("varchar(20)")
                        .HasColumnName("fmr03_identfid2");

                    // This foreign key column uses the same name as the monitor's key column,
                    // fmr02_id. The link to it is configured further down.
                    _ = b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    // Quantidade shares the three-decimal scale of the encerrante columns.
                    _ = b.Property<decimal>("Quantidade")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_quantidade");

                    // StrFull is required and limited to 200 characters, the same length as the
                    // StrFull columns on the descarga, medição and ignored-abastecimento tables.
                    _ = b.Property<string>("StrFull")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr03_strfull");

                    // TipoUso is optional because, with nullable annotations disabled, a string
                    // that is not marked IsRequired maps to a nullable column.
                    _ = b.Property<string>("TipoUso")
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr03_tipouso");

                    // ValorTotal keeps only two decimal places, unlike the unit price columns that
                    // keep three. For example, a total of 10.5 is stored as 10.50.
                    _ = b.Property<decimal>("ValorTotal")
                        .HasPrecision(18, 2)
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("fmr03_valortotal");

                    _ = b.Property<decimal>("ValorUnitarioOriginal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_valorunitariooriginal");

                    // The property name is used exactly as it stands, and it maps to the
                    // fmr03_valorunitario column.
                    _ = b.Property<decimal>("ValorUntiario")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_valorunitario");

                    // VinculoInfo is optional and limited to 60 characters.
                    _ = b.Property<string>("VinculoInfo")
                        .HasMaxLength(60)
                        .IsUnicode(false)
                        .HasColumnType("varchar(60)")
                        .HasColumnName("fmr03_vinculoinfo");

                    // A single-column key on the identity id.
                    _ = b.HasKey("Id");

                    // Indexes the monitor foreign key, so finding the abastecimentos of one
                    // monitor does not scan the whole table.
                    _ = b.HasIndex("MonitorId");

                    // The table name and schema must match the database for queries and later
                    // migrations to line up.
                    _ = b.ToTable("fmr03_abastecimentos", "fmr");
                });

            // This block must describe the same columns, types and key as the table created in Up.
            // Otherwise the next migration would find a difference and emit changes for it.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.AbastecimentoIgnorado", b =>
                {
                    // The key is generated on add and uses the identity set up on the next line,
                    // just as in Up.
                    _ = b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr11_id");

                    _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // Motivo is a required non-Unicode string of up to 200 characters, matching
                    // the fmr11_motivo column in Up.
                    _ = b.Property<string>("Motivo")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr11_motivo");

                    _ = b.Property<string>("StrFull")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr11_strfull");

                    // The key matches PK_fmr11_abastecimentosignorados, which Up creates.
                    _ = b.HasKey("Id");

                    _ = b.ToTable("fmr11_abastecimentosignorados", "fmr");
                });

            // Agendamento has an int identity key, so ids run up to 2147483647.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Agendamento", b =>
                {
                    _ = b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("fmr06_id");

                    _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    // Comando is a required Unicode column, unlike most strings in this model,
                    // which are stored as non-Unicode varchar.
                    _ = b.Property<string>("Comando")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)")
                        .HasColumnName("fmr06_comando");

                    _ = b.Property<DateTime?>("DataExecucao")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr06_dataexecucao");

                    _ = b.Property<DateTime>("DataSolicitacao")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr06_datasolicitacao");

                    _ = b.Property<string>("MonitorComando")
                        .HasMaxLength(400)
                        .HasColumnType("nvarchar(400)")
                        .HasColumnName("fmr06_monitorcomando");

                    // MonitorId here maps to its own column, fmr06_monitorid, and this model gives
                    // it no relationship and no index. Deleting a monitor therefore leaves its
                    // agendamento rows in place.
                    _ = b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr06_monitorid");

                    // Parametro is an optional non-Unicode string of up to 200 characters.
                    _ = b.Property<string>("Parametro")
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr06_parametro");

                    _ = b.Property<string>("Resposta")
                        .HasMaxLength(400)
                        .HasColumnType("nvarchar(400)")
                        .HasColumnName("fmr06_resposta");

                    _ = b.Property<int>("Status")
                        .HasColumnType("int")
                        .HasColumnName("fmr06_status");

                    _ = b.Property<int>("Tentativas")
                        .HasColumnType("int")
                        .HasColumnName("fmr06_tentativas");

                    // The precision comes only from the column type, so values keep two decimal
                    // places.
                    _ = b.Property<decimal>("Valor")
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("fmr06_valor");

                    _ = b.HasKey("Id");

                    _ = b.ToTable("fmr06_agendamentos", "fmr");
                });

            // Bico has a composite key, and neither part is generated. The caller must supply both
            // the Id and the MonitorId.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
                    _ = b.Property<int>("Id")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_id");

                    // MonitorId is part of the key and also serves as the foreign key to the
                    // monitor.
                    _ = b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    // CasasDecimais is stored as a plain int next to the price columns, and this
                    // mapping does not apply it to any of them.
                    _ = b.Property<int>("CasasDecimais")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_casasdecimais");

                    // CodigoMonitor is a required 3-character code and maps to the fmr04_codigo
                    // column.
                    _ = b.Property<string>("CodigoMonitor")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr04_codigo");

                    // Desativado is a non-nullable bit with no database default, so EF always
                    // writes the value it is given.
                    _ = b.Property<bool>("Desativado")
                        .HasColumnType("bit")
                        .HasColumnName("fmr04_desativado");

                    _ = b.Property<string>("Descricao")
                        .IsRequired()
                        .HasMaxLength(120)
                        .IsUnicode(false)
                        .HasColumnType("varchar(120)")
                        .HasColumnName("fmr04_descricao");

                    // Numero is a required 3-character string.
                    _ = b.Property<string>("Numero")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr04_numero");

                    _ = b.Property<DateTime?>("PPAtivacao")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr04_ppativacao");

                    _ = b.Property<bool>("PPAtivo")
                        .HasColumnType("bit")
                        .HasColumnName("fmr04_ppativo");

                    _ = b.Property<DateTime?>("PPTimeOut")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr04_pptimeout");

                    // ProdutoId is a plain int with no relationship in this model.
                    _ = b.Property<int>("ProdutoId")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_produtoid");

                    _ = b.Property<int>("Status")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_status");

                    // The total and last-value columns all keep three decimals, including
                    // TotalValor, which therefore differs in scale from the abastecimento's
                    // two-decimal ValorTotal.
                    _ = b.Property<decimal>("TotalQuantidade")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr04_totalquantidade");

                    _ = b.Property<decimal>("TotalValor")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr04_totalvalor");

                    _ = b.Property<decimal>("UltimaQuantidade")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr04_ultimaquantidade");

                    _ = b.Property<decimal>("UltimoValor")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr04_ultimovalor");

                    // Three price columns, levels 0 to 2, are stored side by side on each bico
                    // row.
                    _ = b.Property<decimal>("ValorLitro_Nivel0")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr04_valor_nivel0");

                    _ = b.Property<decimal>("ValorLitro_Nivel1")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr04_valor_nivel1");

                    _ = b.Property<decimal>("ValorLitro_Nivel2")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr04_valor_nivel2");

                    // Because the key is composite, the same bico Id can repeat across monitors.
                    // For example, (1, monitor A) and (1, monitor B) are two distinct rows.
                    _ = b.HasKey("Id", "MonitorId");

                    // MonitorId is the second column of the composite key, so a separate index on
                    // it allows lookups by monitor alone.
                    _ = b.HasIndex("MonitorId");

                    _ = b.ToTable("fmr04_bicos", "fmr");
                });

            // CartaoIdentFid is keyed by a caller-supplied Unicode string of up to 20 characters.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.CartaoIdentFid", b =>
                {
                    _ = b.Property<string>("Id")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("fmr07_id");

                    _ = b.Property<bool>("Desativado")
                        .HasColumnType("bit")
                        .HasColumnName("fmr07_desativado");

                    // FuncionarioId is a required Guid with no relationship in this model.
                    _ = b.Property<Guid>("FuncionarioId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr07_funcionarioid");

                    // FuncionarioNome is a required Unicode column of up to 60 characters.
                    _ = b.Property<string>("FuncionarioNome")
                        .IsRequired()
                        .HasMaxLength(60)
                        .HasColumnType("nvarchar(60)")
                        .HasColumnName("fmr07_funcionarionome");

                    _ = b.Property<string>("Nivel")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_nivel");

                    _ = b.Property<string>("Permissao")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_permissao");

                    // PosicaoMemoria is optional and maps to the column name exactly as written
                    // here.
                    _ = b.Property<string>("PosicaoMemoria")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("rel04_posicaomemoria");

                    // QtdeAbastecimentoAberto is a required int.
                    _ = b.Property<int>("QtdeAbastecimentoAberto")
                        .HasColumnType("int")
                        .HasColumnName("fmr07_qtdeabastecimentoaberto");

                    _ = b.HasKey("Id");

                    _ = b.ToTable("fmr07_cartoesidentfid", "fmr");
                });

            // Descarga stores start and end readings as pairs of Inicial and Final columns.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Descarga", b =>
            {
                // The key is a bigint identity, generated by the database on insert like the other
                // log-style tables.
                _ = b.Property<long>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasColumnName("fmr09_id");

                _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                // The altura, temperatura and volume pairs all use decimal(18,3).
                _ = b.Property<decimal>("AlturaFinal")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_alturafinal");

                _ = b.Property<decimal>("AlturaInicial")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_alturainicial");

                // Descarga has three required datetime2 columns: start, end and movement time.
                _ = b.Property<DateTime>("DataFinal")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr09_datafinal");

                _ = b.Property<DateTime>("DataInicial")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr09_datainicial");

                _ = b.Property<DateTime>("DataMovimento")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr09_datamovimento");

                // The foreign key column is again named fmr02_id, and the cascade relationship to
                // the monitor is configured further down.
                _ = b.Property<Guid>("MonitorId")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("fmr02_id");

                _ = b.Property<string>("StrFull")
                    .IsRequired()
                    .HasMaxLength(200)
                    .IsUnicode(false)
                    .HasColumnType("varchar(200)")
                    .HasColumnName("fmr09_strfull");

                // TanqueCodigo is a required 3-character code with no foreign key to the tanque
                // table.
                _ = b.Property<string>("TanqueCodigo")
                    .IsRequired()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnType("varchar(3)")
                    .HasColumnName("fmr09_tanquecodigo");

                _ = b.Property<decimal>("TemperaturaFinal")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_temperaturafinal");

                _ = b.Property<decimal>("TemperaturaInicial")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_temperaturainicial");

                // Volume20c columns hold a separate volume figure at the same scale as the raw
                // volume columns.
                _ = b.Property<decimal>("Volume20cFinal")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_volume20cfinal");

                _ = b.Property<decimal>("Volume20cInicial")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_volume20cinicial");

                _ = b.Property<decimal>("VolumeAguaFinal")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_volumeaguafinal");

                _ = b.Property<decimal>("VolumeAguaInicial")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_volumeaguainicial");

                _ = b.Property<decimal>("VolumeFinal")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_volumefinal");

                _ = b.Property<decimal>("VolumeInicial")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr09_volumeinicial");

                // A single-column key on the identity id.
                _ = b.HasKey("Id");

                // Indexes the monitor foreign key, as on the other tables that belong to a
                // monitor.
                _ = b.HasIndex("MonitorId");

                _ = b.ToTable("fmr09_descargas", "fmr");
            });

            // The Guid key is not generated on add, so the caller must set the sis00_id value
            // before inserting.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.InformacaoDoSistema", b =>
                {
                    _ = b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("sis00_id");

                    // The three text columns are optional and non-Unicode, with lengths of 200 and
                    // 20.
                    _ = b.Property<string>("MQUrl")
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("sis00_mqurl");

                    _ = b.Property<string>("VersaoDb")
                        .HasMaxLength(20)
                        .IsUnicode(false)
                        .HasColumnType("varchar(20)")
                        .HasColumnName("sis00_versaodb");

                    _ = b.Property<string>("VersaoSistema")
                        .HasMaxLength(20)
                        .IsUnicode(false)
                        .HasColumnType("varchar(20)")
                        .HasColumnName("sis00_versaosistema");

                    _ = b.HasKey("Id");

                    _ = b.ToTable("sis00_informacoesdosistema", "fmr");
                });

            // LogEvento has a bigint identity key.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.LogEvento", b =>
                {
                    _ = b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log01_id");

                    _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    _ = b.Property<string>("Chamada")
                        .IsUnicode(false)
                        .HasColumnType("varchar(max)")
                        .HasColumnName("log01_chamada");

                    _ = b.Property<DateTime>("DataHora")
                        .HasColumnType("datetime2")
                        .HasColumnName("log01_datahora");

                    _ = b.Property<string>("Excecao")
                        .IsUnicode(false)
                        .HasColumnType("varchar(max)")
                        .HasColumnName("log01_excecao");

                    _ = b.Property<string>("Mensagem")
                        .IsRequired()
                        .IsUnicode(false)
                        .HasColumnType("varchar(max)")
                        .HasColumnName("log01_mensagem");

                    _ = b.Property<string>("Nivel")
                        .IsRequired()
                        .HasMaxLength(50)
                        .IsUnicode(false)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("log01_nivel");

                    _ = b.Property<string>("Origem")
                        .HasMaxLength(250)
                        .IsUnicode(false)
                        .HasColumnType("varchar(250)")
                        .HasColumnName("log01_origem");

                    _ = b.Property<string>("Sessao")
                        .IsRequired()
                        .HasMaxLength(50)
                        .IsUnicode(false)
                        .HasColumnType("varchar(50)")
                        .HasColumnName("log01_sessao");

                    _ = b.HasKey("Id");

                    _ = b.ToTable("log01_eventos", "fmr");
                });

            // Medicao has a bigint identity key and is linked to its monitor further down.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Medicao", b =>
                {
                    _ = b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr10_id");

                    _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // The altura, temperatura and volume readings all use three decimals.
                    _ = b.Property<decimal>("AlturaAgua")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_alturaagua");

                    _ = b.Property<decimal>("AlturaProduto")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_alturaproduto");

                    _ = b.Property<DateTime>("DataMovimento")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr10_datamovimento");

                    _ = b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    // The database default is false. When the property holds false, EF omits it
                    // from the INSERT and the default applies, so the stored value is false either
                    // way.
                    _ = b.Property<bool>("PrimeiraLeitura")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("fmr10_primeiraleitura");

                    _ = b.Property<string>("StrFull")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr10_strfull");

                    // TanqueCodigo is a required 3-character code with no foreign key to the
                    // tanque table.
                    _ = b.Property<string>("TanqueCodigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr10_tanquecodigo");

                    _ = b.Property<decimal>("Temperatura")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_temperatura");

                    _ = b.Property<decimal>("Volume")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_volume");

                    _ = b.Property<decimal>("Volume20c")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_volume20c");

                    _ = b.Property<decimal>("VolumeAgua")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_volumeagua");

                    // VolumeComplementar is a separate column that exists only on the medição
                    // table.
                    _ = b.Property<decimal>("VolumeComplementar")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_volumecomplementar");

                    _ = b.HasKey("Id");

                    // Indexes the monitor foreign key.
                    _ = b.HasIndex("MonitorId");

                    _ = b.ToTable("fmr10_medicoes", "fmr");
                });

            // The Guid key is generated on add, so EF assigns a value when an empty Guid is
            // inserted.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    _ = b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    // All four bool flags on this entity default to false in the database, and EF
                    // omits a false value on insert so the default fills it.
                    _ = b.Property<bool>("AdotarDataHoraPC")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("fmr02_adotardatahorapc");

                    _ = b.Property<bool>("BufferAtivo")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("fmr02_bufferativo");

                    // Codigo allows only 2 characters.
                    _ = b.Property<string>("Codigo")
                        .IsRequired()
                        .HasMaxLength(2)
                        .IsUnicode(false)
                        .HasColumnType("varchar(2)")
                        .HasColumnName("fmr02_codigo");

                    _ = b.Property<bool>("Desativado")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("fmr02_desativado");

                    _ = b.Property<string>("Descricao")
                        .IsRequired()
                        .HasMaxLength(25)
                        .IsUnicode(false)
                        .HasColumnType("varchar(25)")
                        .HasColumnName("fmr02_descricao");

                    _ = b.Property<string>("Endereco")
                        .IsRequired()
                        .HasMaxLength(35)
                        .IsUnicode(false)
                        .HasColumnType("varchar(35)")
                        .HasColumnName("fmr02_endereco");

                    _ = b.Property<bool>("PermiteIdentificadorSemFuncionario")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("fmr02_permiteidentificadorsemfuncionario");

                    // Porta is a required int with no range limit at this level.
                    _ = b.Property<int>("Porta")
                        .HasColumnType("int")
                        .HasColumnName("fmr02_porta");

                    // ProtocoloId is a smallint stored in fmr01_id, the same name as the Protocolo
                    // key column it refers to.
                    _ = b.Property<short>("ProtocoloId")
                        .HasColumnType("smallint")
                        .HasColumnName("fmr01_id");

                    // Tipo here is Unicode nvarchar(3), while Protocolo.Tipo is varchar(3).
                    _ = b.Property<string>("Tipo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)")
                        .HasColumnName("fmr02_tipo");

                    // TipoComunicacao is a required non-Unicode string of up to 6 characters.
                    _ = b.Property<string>("TipoComunicacao")
                        .IsRequired()
                        .HasMaxLength(6)
                        .IsUnicode(false)
                        .HasColumnType("varchar(6)")
                        .HasColumnName("fmr02_tipocomunicacao");

                    _ = b.HasKey("Id");

                    // Indexes the protocol foreign key.
                    _ = b.HasIndex("ProtocoloId");

                    _ = b.ToTable("fmr02_monitorescombustivel", "fmr");
                });

            // PrecoPersonalizado is keyed by product and identifier together, so each identifier
            // has at most one row per product.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.PrecoPersonalizado", b =>
                {
                    _ = b.Property<int>("ProdutoId")
                        .HasColumnType("int")
                        .HasColumnName("fmr05_produtoid");

                    // IdentificadorId is part of the key and has the same nvarchar(20) type as the
                    // CartaoIdentFid key, but no relationship links the two.
                    _ = b.Property<string>("IdentificadorId")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("fmr05_identificadorid");

                    _ = b.Property<int>("CasasDecimais")
                        .HasColumnType("int")
                        .HasColumnName("fmr05_casasdecimais");

                    _ = b.Property<int>("Nivel")
                        .HasColumnType("int")
                        .HasColumnName("fmr05_nivel");

                    _ = b.Property<int>("TipoValor")
                        .HasColumnType("int")
                        .HasColumnName("fmr05_tipovalor");

                    _ = b.Property<decimal>("Valor")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr05_valor");

                    // The composite key determines uniqueness: for example, (5, X) and (6, X) are
                    // distinct rows, and a second (5, X) is rejected.
                    _ = b.HasKey("ProdutoId", "IdentificadorId");

                    _ = b.ToTable("fmr05_precopersonalizado", "fmr");
                });

            // Protocolo uses a smallint identity key, so ids run only up to 32767.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
                {
                    _ = b.Property<short>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("smallint")
                        .HasColumnName("fmr01_id");

                    _ = SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<short>("Id"));

                    _ = b.Property<string>("Nome")
                        .IsRequired()
                        .HasMaxLength(25)
                        .IsUnicode(false)
                        .HasColumnType("varchar(25)")
                        .HasColumnName("fmr01_nome");

                    // Tipo is a required non-Unicode string of up to 3 characters.
                    _ = b.Property<string>("Tipo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr01_tipo");

                    _ = b.HasKey("Id");

                    _ = b.ToTable("fmr01_protocolosmonitorcombustivel", "fmr");
                });

            // Tanque uses the same composite key scheme as Bico, with a caller-supplied Id and
            // MonitorId.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
                {
                    _ = b.Property<int>("Id")
                        .HasColumnType("int")
                        .HasColumnName("fmr08_id");

                    _ = b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    // CodigoMonitor is a required 3-character code mapped to fmr08_codigo.
                    _ = b.Property<string>("CodigoMonitor")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr08_codigo");

                    _ = b.Property<bool>("Desativado")
                        .HasColumnType("bit")
                        .HasColumnName("fmr0/_desativado");

                    _ = b.Property<string>("Descricao")
                        .IsRequired()
                        .HasMaxLength(120)
                        .IsUnicode(false)
                        .HasColumnType("varchar(120)")
                        .HasColumnName("fmr08_descricao");

                    _ = b.Property<string>("Numero")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr08_numero");

                    // As with bicos, the same tanque Id may appear once per monitor.
                    _ = b.HasKey("Id", "MonitorId");

                    // Indexes the monitor foreign key.
                    _ = b.HasIndex("MonitorId");

                    _ = b.ToTable("fmr08_tanques", "fmr");
                });

            // Calling Entity again with the same name extends the type defined above rather than
            // adding a new one. This block and the ones after it add only relationships.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    // The relationship is required and deletes cascade, so deleting a monitor also
                    // deletes all of its abastecimentos.
                    _ = b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Abastecimentos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    _ = b.Navigation("Monitor");
                });

            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
                    // Bicos are deleted with their monitor. Because MonitorId is also part of the
                    // bico key, a bico cannot move to another monitor without getting a new key.
                    _ = b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Bicos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    _ = b.Navigation("Monitor");
                });

            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Descarga", b =>
            {
                // Descargas are deleted with their monitor.
                _ = b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                    .WithMany("Descargas")
                    .HasForeignKey("MonitorId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                _ = b.Navigation("Monitor");
            });

            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Medicao", b =>
                {
                    // Medicoes are deleted with their monitor.
                    _ = b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Medicoes")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    _ = b.Navigation("Monitor");
                });

            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    // The cascade reaches down from protocols: deleting a Protocolo deletes its
                    // monitors, and those deletes in turn remove the monitors' abastecimentos,
                    // bicos, descargas, medições and tanques.
                    _ = b.HasOne("Evnobex.FuelMonitor.BaseModels.Protocolo", "Protocolo")
                        .WithMany("Monitores")
                        .HasForeignKey("ProtocoloId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    _ = b.Navigation("Protocolo");
                });

            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
                {
                    // Tanques are deleted with their monitor, and the key scheme matches the one
                    // on bicos.
                    _ = b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Tanques")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    _ = b.Navigation("Monitor");
                });

            // Declares the five collection navigations that pair with the Monitor references
            // configured above.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    _ = b.Navigation("Abastecimentos");

                    _ = b.Navigation("Bicos");

                    _ = b.Navigation("Descargas");

                    _ = b.Navigation("Medicoes");

                    _ = b.Navigation("Tanques");
                });

            // Declares Monitores, which is the inverse of MonitorCombustivel.Protocolo.
            _ = modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
                {
                    _ = b.Navigation("Monitores");
                });
        }
    }
}
