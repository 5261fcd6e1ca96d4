/*
 * Applies one schema step to the SQL Server tables in schema fmr. Up drops the decimal-places
 * column from the custom price table and widens the scheduling response column from nvarchar(400)
 * to varchar(max); Down reverses both changes. EF Core runs Up when the database moves forward
 * past this migration and Down when it is rolled back below it, so the two must stay exact
 * inverses on the columns they touch. BuildTargetModel writes nothing to the database. It rebuilds
 * the full entity model as it stands after Up, naming entities by string, and that model agrees
 * with Up: PrecoPersonalizado has no decimal-places property and Agendamento.Resposta is
 * varchar(max).
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Evnobex.FuelMonitor.EFModel.Migrations;

/// <summary>
/// DbContext ties this migration to ModelDb. The Migration ID is the value EF Core stores in its
/// history table and sorts by to decide run order, so changing it makes EF Core treat this as a
/// different, not yet applied migration.
/// </summary>
[DbContext(typeof(ModelDb))]
[Migration("20240220201815_008")]
public class _008 : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Dropping the column deletes its stored values outright, and nothing here copies them
        // first. The custom price rows keep their key, level, value type and value. In the target
        // model below, decimal places remain only on Bico (fmr04_casasdecimais), which this
        // migration leaves unchanged.
        migrationBuilder.DropColumn(
            name: "fmr05_casasdecimais",
            schema: "fmr",
            table: "fmr05_precopersonalizado");

        // The old* arguments describe the column as it was before the change. Nullability is true
        // on both sides, so rows without a response stay NULL. Removing the 400-character cap
        // means, for example, that a 5,000-character response which nvarchar(400) could not hold
        // now fits.
        migrationBuilder.AlterColumn<string>(
            name: "fmr06_resposta",
            schema: "fmr",
            table: "fmr06_agendamentos",
            type: "varchar(max)",
            nullable: true,
            oldClrType: typeof(string),
            oldType: "nvarchar(400)",
            oldMaxLength: 400,
            oldNullable: true);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Down undoes the steps in reverse order. Shrinking back to nvarchar(400) makes SQL Server
        // refuse the ALTER COLUMN if any stored response is longer than 400 characters. A rollback
        // after such responses were saved therefore stops here until those rows are shortened or
        // cleared.
        migrationBuilder.AlterColumn<string>(
            name: "fmr06_resposta",
            schema: "fmr",
            table: "fmr06_agendamentos",
            type: "nvarchar(400)",
            maxLength: 400,
            nullable: true,
            oldClrType: typeof(string),
            oldType: "varchar(max)",
            oldNullable: true);

        // Re-adding the column cannot restore the values Up dropped. Because it is a non-nullable
        // int with default 0, SQL Server fills every existing row with 0. For example, a row that
        // held 3 before Up holds 0 after Down.
        migrationBuilder.AddColumn<int>(
            name: "fmr05_casasdecimais",
            schema: "fmr",
            table: "fmr05_precopersonalizado",
            type: "int",
            nullable: false,
            defaultValue: 0);
    }

    /// <inheritdoc />
    protected override void BuildTargetModel(ModelBuilder modelBuilder)
    {
        // Tables without a schema in ToTable would land in fmr, and each ToTable below also names
        // fmr explicitly. A max identifier length of 128 matches SQL Server's limit, so EF Core
        // shortens any constraint or index name it builds beyond that length.
        modelBuilder.HasDefaultSchema("fmr")
            .HasAnnotation("ProductVersion", "7.0.15")
            .HasAnnotation("Relational:MaxIdentifierLength", 128);

        // Sets SQL Server IDENTITY as the model-wide strategy for numeric keys that EF Core
        // generates. The per-property UseIdentityColumn calls below apply it explicitly to each
        // such key.
        SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

        // Maps Abastecimento to fmr03_abastecimentos. Its MonitorId is stored in a column named
        // fmr02_id, the same name as the monitor table's key column. The relationship that makes
        // it a foreign key is declared further down.
        modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
            {
                // The bigint identity key is assigned by the database on insert, by default
                // starting at 1 and rising by 1. EF Core reads the new value back into Id when
                // SaveChanges completes.
                b.Property<long>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasColumnName("fmr03_id");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                // IsUnicode(false) with varchar(3) stores single-byte text of at most three
                // characters. EF Core does not enforce HasMaxLength on save, so a four-character
                // code such as "1234" reaches SQL Server and the insert fails there.
                b.Property<string>("BicoCodigo")
                    .IsRequired()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnType("varchar(3)")
                    .HasColumnName("fmr03_bicocodigo");

                b.Property<DateTime>("DataMovimento")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr03_datamovimento");

                // Precision 18 with scale 3 gives 15 digits before the decimal point and 3 after,
                // so the largest storable value is 999,999,999,999,999.999. Every decimal(18,3)
                // column in this model shares this range.
                b.Property<decimal>("EncerranteFinal")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr03_encerrantefinal");

                // Both readings are non-nullable decimals, so every row must carry a start and an
                // end value. The model has no check relating the two.
                b.Property<decimal>("EncerranteInicial")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr03_encerranteincial");

                // IdentFid1 is required and IdentFid2 is optional. Both are single-byte
                // varchar(20), so a null IdentFid1 is rejected while a null IdentFid2 is stored as
                // NULL.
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

                // A non-nullable Guid, so each row belongs to exactly one monitor. It is indexed
                // below for lookups by monitor.
                b.Property<Guid>("MonitorId")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("fmr02_id");

                b.Property<decimal>("Quantidade")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr03_quantidade");

                // StrFull is required and capped at 200 single-byte characters. The same column
                // shape appears on the ignored, discharge and measurement tables.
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

                // ValorTotal has scale 2 while the unit values have scale 3. A total such as
                // 45.678 therefore cannot keep its third decimal once stored.
                b.Property<decimal>("ValorTotal")
                    .HasPrecision(18, 2)
                    .HasColumnType("decimal(18,2)")
                    .HasColumnName("fmr03_valortotal");

                b.Property<decimal>("ValorUnitarioOriginal")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr03_valorunitariooriginal");

                // LINQ queries must use the property name exactly as spelled here, while SQL uses
                // the column name fmr03_valorunitario.
                b.Property<decimal>("ValorUntiario")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr03_valorunitario");

                b.Property<string>("VinculoInfo")
                    .HasMaxLength(60)
                    .IsUnicode(false)
                    .HasColumnType("varchar(60)")
                    .HasColumnName("fmr03_vinculoinfo");

                // The key is Id alone. The MonitorId index below is not unique, so it only speeds
                // filtering by monitor.
                b.HasKey("Id");

                b.HasIndex("MonitorId");

                b.ToTable("fmr03_abastecimentos", "fmr");
            });

        // AbastecimentoIgnorado has its own identity key and two required 200-character strings.
        // No relationship is declared for it, so deleting a monitor never removes these rows.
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

        // Agendamento has a MonitorId column but no relationship and no index. The database
        // therefore holds no foreign key here, and deleting a monitor leaves its schedule rows in
        // place.
        modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Agendamento", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int")
                    .HasColumnName("fmr06_id");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                // Comando is required nvarchar(200), while MonitorComando below is optional
                // nvarchar(400). Both are Unicode, unlike most text columns in this model.
                b.Property<string>("Comando")
                    .IsRequired()
                    .HasMaxLength(200)
                    .HasColumnType("nvarchar(200)")
                    .HasColumnName("fmr06_comando");

                // DataExecucao is nullable and DataSolicitacao is not, so a row can exist with a
                // request time and no execution time.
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

                // This is the state Up produces. Since there is no HasMaxLength and no IsRequired,
                // the length is unbounded and null is allowed. The single-byte type comes from the
                // explicit varchar(max) column type.
                b.Property<string>("Resposta")
                    .HasColumnType("varchar(max)")
                    .HasColumnName("fmr06_resposta");

                // Status and Tentativas are plain non-nullable ints, and nothing in the model
                // restricts their range.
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

        // Bico's Id is not value-generated, so the application must supply it. The key is (Id,
        // MonitorId). For example, Id 1 may exist on monitor A and on monitor B, but a second Id 1
        // on monitor A violates the key.
        modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
            {
                b.Property<int>("Id")
                    .HasColumnType("int")
                    .HasColumnName("fmr04_id");

                b.Property<Guid>("MonitorId")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("fmr02_id");

                // This decimal-places column on Bico stays in place after Up drops the similar
                // column from the custom price table.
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

                // PPAtivacao and PPTimeOut are nullable dates beside the non-nullable PPAtivo
                // flag, so an inactive row can carry no dates at all.
                b.Property<DateTime?>("PPAtivacao")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr04_ppativacao");

                b.Property<bool>("PPAtivo")
                    .HasColumnType("bit")
                    .HasColumnName("fmr04_ppativo");

                b.Property<DateTime?>("PPTimeOut")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr04_pptimeout");

                // ProdutoId is a plain int, and the model declares no relationship for it.
                b.Property<int>("ProdutoId")
                    .HasColumnType("int")
                    .HasColumnName("fmr04_produtoid");

                b.Property<int>("Status")
                    .HasColumnType("int")
                    .HasColumnName("fmr04_status");

                // The running totals and last values all use decimal(18,3), the same range as the
                // readings on fmr03_abastecimentos.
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

                // Three separate price columns, one per level 0 to 2, each decimal(18,3) and
                // non-nullable, so every Bico row stores all three.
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

                b.HasKey("Id", "MonitorId");

                // The composite key is led by Id, so it cannot serve searches on MonitorId alone.
                // This separate index lets SQL Server seek by monitor.
                b.HasIndex("MonitorId");

                b.ToTable("fmr04_bicos", "fmr");
            });

        // CartaoIdentFid is keyed by a 20-character Unicode string that the application supplies.
        // No relationship is declared, so its FuncionarioId is not a foreign key here.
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

                // Nivel and Permissao are required but unbounded nvarchar(max). Empty strings are
                // accepted, while null is not.
                b.Property<string>("Nivel")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("fmr07_nivel");

                b.Property<string>("Permissao")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("fmr07_permissao");

                b.Property<string>("PosicaoMemoria")
                    .HasMaxLength(20)
                    .HasColumnType("nvarchar(20)")
                    .HasColumnName("rel04_posicaomemoria");

                // QtdeAbastecimentoAberto is a non-nullable int with no database default. An
                // insert must therefore carry a value, which is 0 when the property is left unset.
                b.Property<int>("QtdeAbastecimentoAberto")
                    .HasColumnType("int")
                    .HasColumnName("fmr07_qtdeabastecimentoaberto");

                b.HasKey("Id");

                b.ToTable("fmr07_cartoesidentfid", "fmr");
            });

        // Descarga stores paired start and end readings per discharge. Its TanqueId column is
        // named fmr08_id, matching the tank table's key column, and links each row to one tank.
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

                // DataSync is the only nullable date here, so a row can be saved before any sync
                // time is known.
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

        // InformacaoDoSistema has a Guid key that is not value-generated, so the application
        // assigns it. Every other column is optional.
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

        // LogEvento's Chamada, Excecao and Mensagem are single-byte varchar(max) with no length
        // cap. Only Mensagem, Nivel and Sessao are required.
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

        // Medicao holds one tank reading per row with an identity key. Like Descarga, it links to
        // a tank through a column named fmr08_id.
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

                // For a bool marked ValueGeneratedOnAdd with a database default, EF Core leaves
                // false out of the INSERT and lets the default apply. Since the default is also
                // false, an unset flag is stored as false, and true is always sent explicitly.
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

        // The Guid key is ValueGeneratedOnAdd with no SQL default, so EF Core creates the Guid on
        // the client when a monitor is added without one.
        modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
            {
                b.Property<Guid>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("fmr02_id");

                // AdotarDataHoraPC, BufferAtivo, Desativado and PermiteIdentificadorSemFuncionario
                // all follow the bool pattern described on Medicao.PrimeiraLeitura, so each is
                // false unless set to true.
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

                // The code allows at most two characters, while Descricao allows 25 and Endereco
                // 35. Longer values fail at SQL Server, since EF Core does not check these lengths
                // itself.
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

                // IdSistema is a nullable Guid in column sis00_idsistema. No relationship is
                // declared, so the database does not check it against sis00_informacoesdosistema.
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

                // ProtocoloId is smallint to match Protocolo's smallint key. A foreign key and its
                // principal key must have the same type.
                b.Property<short>("ProtocoloId")
                    .HasColumnType("smallint")
                    .HasColumnName("fmr01_id");

                // Tipo is Unicode nvarchar(3), while TipoComunicacao below is single-byte
                // varchar(6).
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

        // PrecoPersonalizado is keyed by (ProdutoId, IdentificadorId), and neither part is
        // generated. There is one row per product and identifier pair: for example, product 5 with
        // identifier "A1" may appear once, and a second row with that pair violates the key.
        modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.PrecoPersonalizado", b =>
            {
                b.Property<int>("ProdutoId")
                    .HasColumnType("int")
                    .HasColumnName("fmr05_produtoid");

                // As part of the primary key, IdentificadorId is non-nullable even without
                // IsRequired.
                b.Property<string>("IdentificadorId")
                    .HasMaxLength(20)
                    .HasColumnType("nvarchar(20)")
                    .HasColumnName("fmr05_identificadorid");

                // Nivel and TipoValor are plain ints, and the model puts no limit on their values.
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

        // Protocolo has a smallint identity key, so it can number at most 32,767 rows with the
        // default seed and increment.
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

        // Tanque has a Guid key that is not value-generated, so the application must set Id before
        // saving.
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

                // Estoque is the only nullable decimal on this table, so a tank can exist with no
                // stock figure.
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

        // These Entity calls use the same type-name strings as above, so they reopen the entity
        // types already configured and add their relationships.
        modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
            {
                // This relationship is required and cascading. Each Abastecimento must point to an
                // existing monitor, and deleting that monitor deletes its Abastecimento rows.
                b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                    .WithMany("Abastecimentos")
                    .HasForeignKey("MonitorId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Monitor");
            });

        // Bico's foreign key MonitorId is also part of its primary key. Moving a Bico to another
        // monitor therefore means changing its key, not just its reference.
        modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
            {
                b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                    .WithMany("Bicos")
                    .HasForeignKey("MonitorId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Monitor");
            });

        // Each Descarga requires an existing tank, and deleting the tank deletes its Descarga
        // rows.
        modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Descarga", b =>
            {
                b.HasOne("Evnobex.FuelMonitor.BaseModels.Tanque", "Tanque")
                    .WithMany("Descargas")
                    .HasForeignKey("TanqueId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Tanque");
            });

        // Each Medicao requires an existing tank, and deleting the tank deletes its Medicao rows.
        modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Medicao", b =>
            {
                b.HasOne("Evnobex.FuelMonitor.BaseModels.Tanque", "Tanque")
                    .WithMany("Medicoes")
                    .HasForeignKey("TanqueId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Tanque");
            });

        // Cascade delete starts at the top of the chain here. Deleting one Protocolo removes its
        // monitors, that removes their Abastecimento, Bico and Tanque rows, and those tanks'
        // Descarga and Medicao rows follow.
        modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
            {
                b.HasOne("Evnobex.FuelMonitor.BaseModels.Protocolo", "Protocolo")
                    .WithMany("Monitores")
                    .HasForeignKey("ProtocoloId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Protocolo");
            });

        // Tanque requires an existing monitor and is removed along with it. That deletion in turn
        // cascades to the tank's discharges and measurements.
        modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
            {
                b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                    .WithMany("Tanques")
                    .HasForeignKey("MonitorId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Monitor");
            });

        // Registers the collection navigations on the principal side. These names must match the
        // ones given to WithMany above so that each pair forms a single relationship.
        modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
            {
                b.Navigation("Abastecimentos");

                b.Navigation("Bicos");

                b.Navigation("Tanques");
            });

        // Monitores is the inverse of the Protocolo navigation declared on MonitorCombustivel.
        modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
            {
                b.Navigation("Monitores");
            });

        // Descargas and Medicoes are the inverses of the Tanque navigations declared on Descarga
        // and Medicao.
        modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
            {
                b.Navigation("Descargas");

                b.Navigation("Medicoes");
            });
    }
}
