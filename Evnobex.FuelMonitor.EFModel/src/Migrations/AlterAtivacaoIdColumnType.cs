/*
 * Changes the sis00_ativacaoid column of sis00_informacoesdosistema from a nullable
 * uniqueidentifier to a nullable nvarchar(38), and back again, and records the whole database
 * model as it stands after that change. Up and Down mirror each other: each AlterColumn names both
 * the new shape and the old one, so the schema can be moved in either direction from a known
 * starting point. BuildTargetModel touches no tables. It rebuilds the model in three passes: first
 * the columns, keys, indexes and tables of every entity, then the foreign-key relationships, then
 * the collection navigations on the principal side. Because of that order, every entity exists
 * before any relationship points at it.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Evnobex.FuelMonitor.BaseModels;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    /// <summary>
    /// DbContext binds this migration to the ModelDb context, so it runs only with that context's
    /// migrations. The Migration attribute supplies the identifier that EF sorts to order
    /// migrations. EF also writes that identifier to its history table once Up succeeds, so a
    /// changed identifier makes a database that already applied this step see it as new and try to
    /// run it again.
    /// </summary>
    [DbContext(typeof(ModelDb))]
    [Migration("20260306124240_013")]
    public class AlterAtivacaoIdColumnType : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQL Server converts each stored uniqueidentifier to its 36-character hyphenated text
            // (32 hex digits plus 4 hyphens), which fits under the 38-character limit. The braced
            // form of a Guid is exactly 38 characters, so that form also fits. NULL rows stay NULL
            // because both shapes are nullable. After this runs, the column holds strings, which
            // is why AtivacaoId in the target model below is a string property.
            migrationBuilder.AlterColumn<string>(
                name: "sis00_ativacaoid",
                schema: "fmr",
                table: "sis00_informacoesdosistema",
                type: "nvarchar(38)",
                maxLength: 38,
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier",
                oldNullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses Up by converting the text back to uniqueidentifier. SQL Server accepts both
            // the 36-character form and the braced 38-character form. If any row holds text that
            // is not a GUID, the conversion raises an error and the ALTER fails, so Down succeeds
            // only while every stored value is still GUID text or NULL. oldType and oldMaxLength
            // describe the column exactly as Up left it.
            migrationBuilder.AlterColumn<Guid>(
                name: "sis00_ativacaoid",
                schema: "fmr",
                table: "sis00_informacoesdosistema",
                type: "uniqueidentifier",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(38)",
                oldMaxLength: 38,
                oldNullable: true);
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // fmr is the fallback schema for any table mapped without one. Every ToTable below
            // also passes fmr explicitly, so moving a single table means changing its ToTable, not
            // this line. 128 is SQL Server's identifier length limit, and EF shortens any key,
            // index or constraint name it derives beyond that length.
            modelBuilder
                .HasDefaultSchema("fmr")
                .HasAnnotation("ProductVersion", "9.0.7")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes identity the default value-generation strategy for the model's integer keys.
            // Each identity key below also calls UseIdentityColumn on its own property; with no
            // seed or increment given, the column starts at 1 and steps by 1.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Maps fueling records to fmr03_abastecimentos. Each record belongs to one
            // MonitorCombustivel through MonitorId; the second pass below declares that
            // relationship.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    // The bigint key is assigned by the database on insert. EF reads the new value
                    // back into the entity during SaveChanges, so Id is still 0 on a new entity
                    // until the save completes.
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr03_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // With IsRequired the column is NOT NULL. Text longer than 3 characters is not
                    // cut down to fit: SQL Server rejects the insert or update with a truncation
                    // error, so callers must keep values within the length.
                    b.Property<string>("BicoCodigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr03_bicocodigo");

                    b.Property<DateTime>("DataMovimento")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr03_datamovimento");

                    // decimal(18,3) holds 18 digits with 3 after the point, so the largest
                    // storable value is 999999999999999.999. HasPrecision drives EF's parameter
                    // sizes and HasColumnType drives the DDL, so the two must change together.
                    b.Property<decimal>("EncerranteFinal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_encerrantefinal");

                    // The column name in the database is exactly fmr03_encerranteincial. EF maps
                    // the property through HasColumnName, so raw SQL and reports must use this
                    // spelling, and renaming either side takes a migration.
                    b.Property<decimal>("EncerranteInicial")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_encerranteincial");

                    b.Property<string>("IdentFid1")
                        .IsRequired()
                        .HasMaxLength(20)
                        .IsUnicode(false)
                        .HasColumnType("varchar(20)")
                        .HasColumnName("fmr03_identfid1");

                    // Unlike IdentFid1, this property has no IsRequired, so the column allows NULL
                    // and a record may carry only the first identifier.
                    b.Property<string>("IdentFid2")
                        .HasMaxLength(20)
                        .IsUnicode(false)
                        .HasColumnType("varchar(20)")
                        .HasColumnName("fmr03_identfid2");

                    // Stored under fmr02_id, the same column name as the MonitorCombustivel key.
                    // The relationship declared in the second pass makes it a non-null foreign key
                    // to that table.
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

                    // ValorTotal keeps only 2 decimal places, while the unit prices beside it keep
                    // 3. A total with a third decimal place, such as 12.345, cannot be stored as
                    // given in this column.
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

                    // The single-column key is the identity Id, so fueling rows are not unique on
                    // any business field at the database level.
                    b.HasKey("Id");

                    // The index on MonitorId serves lookups of one monitor's fueling records and
                    // the cascading delete that removes them with their monitor.
                    b.HasIndex("MonitorId");

                    b.ToTable("fmr03_abastecimentos", "fmr");
                });

            // Maps to a standalone table: this entity has no foreign key and no navigation, so its
            // rows survive the deletion of any monitor, tank or nozzle.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.AbastecimentoIgnorado", b =>
                {
                    // Bigint identity key, filled by the database on insert, like the one in
                    // fmr03_abastecimentos.
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr11_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // Motivo and StrFull are both NOT NULL varchar(200), so an insert with either
                    // one null or longer than 200 characters fails.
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

            // Maps scheduled command records to fmr06_agendamentos. MonitorId here is an ordinary
            // column with no relationship declared, so no foreign key ties it to a monitor and
            // deleting a monitor leaves these rows in place.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Agendamento", b =>
                {
                    // An int identity, so the key tops out at 2,147,483,647. Beyond that, inserts
                    // fail until the column type is widened by a later migration.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("fmr06_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    b.Property<string>("Comando")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)")
                        .HasColumnName("fmr06_comando");

                    // DataExecucao is nullable while DataSolicitacao is not, so a row can exist
                    // with a request time and no execution time.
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

                    // varchar(max) with no length limit. IsUnicode(false) stores the text in the
                    // column's code page rather than as Unicode.
                    b.Property<string>("Parametro")
                        .IsUnicode(false)
                        .HasColumnType("varchar(max)")
                        .HasColumnName("fmr06_parametro");

                    b.Property<string>("Resposta")
                        .HasColumnType("varchar(max)")
                        .HasColumnName("fmr06_resposta");

                    // Status and Tentativas are non-nullable int columns with no database default,
                    // so EF sends their current values on every insert, including 0.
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

            // Maps nozzles to fmr04_bicos. Each nozzle's key includes the Guid of its monitor,
            // which also serves as its foreign key.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
                    // No ValueGeneratedOnAdd and no identity: the caller must set Id before
                    // inserting, and the database will not number nozzles.
                    b.Property<int>("Id")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_id");

                    b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    // The property CodigoMonitor is stored in column fmr04_codigo. Code that
                    // queries the table directly must use the column name, not the property name.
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

                    // These two scale settings are plain non-nullable ints with no default, so
                    // each nozzle row always carries both values.
                    b.Property<int>("EscalaQuantidade")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_escalaquantidade");

                    b.Property<int>("EscalaValorUnitario")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_escalavalorunitario");

                    b.Property<string>("Numero")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr04_numero");

                    // PPAtivacao and PPTimeOut are nullable datetime2 columns while PPAtivo is a
                    // non-null bit, so the flag can be set without either time.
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

                    // ValorLitro_Nivel0 to ValorLitro_Nivel2 map to columns fmr04_valor_nivel0 to
                    // fmr04_valor_nivel2. Each is a non-null decimal(18,3), so all three levels
                    // are stored for every nozzle.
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

                    // The composite key makes uniqueness per monitor. For example, Id 1 under
                    // monitor A and Id 1 under monitor B are both allowed, but a second Id 1 under
                    // monitor A is rejected.
                    b.HasKey("Id", "MonitorId");

                    // The key's index leads with Id, so it cannot serve a search on MonitorId
                    // alone; this separate index covers that search and the cascade delete from
                    // the monitor.
                    b.HasIndex("MonitorId");

                    b.ToTable("fmr04_bicos", "fmr");
                });

            // Maps identifier cards to fmr07_cartoesidentfid. No relationships are declared for
            // this entity, so FuncionarioId is an ordinary column and not a foreign key.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.CartaoIdentFid", b =>
                {
                    // The key is a caller-supplied string of up to 20 characters. Nothing
                    // generates it, so inserting a card with an Id that already exists fails on
                    // the primary key.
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

                    // Nivel and Permissao are NOT NULL with no length limit (nvarchar(max)), so
                    // empty strings are accepted but null values are rejected.
                    b.Property<string>("Nivel")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_nivel");

                    b.Property<string>("Permissao")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_permissao");

                    // The property is stored in a column named rel04_posicaomemoria inside this
                    // fmr07 table; direct SQL against the table must use that exact name.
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

            // Maps unloading records to fmr09_descargas. Each row belongs to a Tanque through
            // TanqueId and is removed when its tank is deleted.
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

                    // Only DataSync is nullable among the dates, so a row can be stored before it
                    // has a sync time, while the movement and start and end times are always
                    // present.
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

                    // Stored in column fmr08_id, the Tanque key's column name. The relationship in
                    // the second pass makes it a required foreign key with cascade delete.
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

                    // Index on TanqueId supports loading one tank's unloading records and the
                    // cascade delete from fmr08_tanques.
                    b.HasIndex("TanqueId");

                    b.ToTable("fmr09_descargas", "fmr");
                });

            // Maps the system information row. Its Guid Id is neither generated nor an identity,
            // so the caller must set it before inserting.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.InformacaoDoSistema", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("sis00_id");

                    // This shape must stay the same as the one Up gives the column. If they
                    // differ, the next model comparison produces another AlterColumn for
                    // sis00_ativacaoid.
                    b.Property<string>("AtivacaoId")
                        .HasMaxLength(38)
                        .HasColumnType("nvarchar(38)")
                        .HasColumnName("sis00_ativacaoid");

                    // Cnpj, MQUrl and the two version columns are optional, because they have no
                    // IsRequired, and are stored as non-Unicode varchar.
                    b.Property<string>("Cnpj")
                        .HasMaxLength(14)
                        .IsUnicode(false)
                        .HasColumnType("varchar(14)")
                        .HasColumnName("sis00_cnpj");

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

            // Maps log entries to log01_eventos, which still lives in schema fmr despite the log01
            // prefix.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.LogEvento", b =>
                {
                    // Bigint identity key, so log rows are numbered by the database in insert
                    // order.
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

                    // Mensagem is the only unbounded text column here that is NOT NULL; an entry
                    // saved with a null message fails. Chamada and Excecao may be null.
                    b.Property<string>("Mensagem")
                        .IsRequired()
                        .IsUnicode(false)
                        .HasColumnType("varchar(max)")
                        .HasColumnName("log01_mensagem");

                    // Nivel and Sessao are NOT NULL varchar(50); values longer than 50 characters
                    // make the insert fail rather than being cut.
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

            // Maps tank readings to fmr10_medicoes. Each reading belongs to a Tanque through
            // TanqueId and is removed with it.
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

                    // With a database default of false and ValueGeneratedOnAdd, EF leaves this
                    // column out of the INSERT whenever the property holds false, and the default
                    // supplies false. A true value is sent explicitly, so either way the stored
                    // value matches the property.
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

                    // Stored in column fmr08_id, the same name as the Tanque key. The second pass
                    // makes it the required foreign key.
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

                    // VolumeComplementar is a non-null decimal(18,3) like the other volumes, so
                    // each reading stores it even when it is zero.
                    b.Property<decimal>("VolumeComplementar")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_volumecomplementar");

                    b.HasKey("Id");

                    b.HasIndex("TanqueId");

                    b.ToTable("fmr10_medicoes", "fmr");
                });

            // Maps fuel monitors to fmr02_monitorescombustivel. A monitor belongs to one Protocolo
            // and owns its fueling records, nozzles and tanks.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    // The Guid key uses ValueGeneratedOnAdd with no database default. EF creates
                    // the Guid on the client when the entity is added with an empty Id, so the
                    // value is known before SaveChanges.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    // These bit columns default to false in the database. As with PrimeiraLeitura,
                    // EF omits a false value from the INSERT, and the default produces the same
                    // result.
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

                    // Codigo is limited to 2 characters and is NOT NULL; a longer or missing code
                    // fails at save time.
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

                    b.Property<bool>("PermiteIdentificadorSemFuncionario")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("fmr02_permiteidentificadorsemfuncionario");

                    b.Property<int>("Porta")
                        .HasColumnType("int")
                        .HasColumnName("fmr02_porta");

                    // smallint column named fmr01_id, matching the Protocolo key type. Changing
                    // either type means changing both, or the foreign key no longer lines up.
                    b.Property<short>("ProtocoloId")
                        .HasColumnType("smallint")
                        .HasColumnName("fmr01_id");

                    // Unlike most short codes in this model, Tipo is nvarchar and stores Unicode
                    // text.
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

            // Maps custom prices to fmr05_precopersonalizado. No relationships are declared for
            // this entity, so ProdutoId and IdentificadorId are not foreign keys and deleting a
            // card leaves its prices in place.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.PrecoPersonalizado", b =>
                {
                    b.Property<int>("ProdutoId")
                        .HasColumnType("int")
                        .HasColumnName("fmr05_produtoid");

                    b.Property<string>("IdentificadorId")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("fmr05_identificadorid");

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

                    // Composite key: one price row per product and identifier pair. For example,
                    // product 5 with identifier X and product 5 with identifier Y can coexist, but
                    // a second row for product 5 with X is rejected.
                    b.HasKey("ProdutoId", "IdentificadorId");

                    b.ToTable("fmr05_precopersonalizado", "fmr");
                });

            // Maps communication protocols to fmr01_protocolosmonitorcombustivel. This table is
            // the root of the cascade chain declared in the second pass.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
                {
                    // smallint identity, so at most 32,767 protocols can be numbered before
                    // inserts fail.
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

            // Maps tanks to fmr08_tanques. Each tank belongs to a monitor and owns its unloading
            // records and readings.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
                {
                    // The Guid key has no ValueGeneratedOnAdd, so the caller must assign it; an
                    // empty Guid would be inserted as given.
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

                    // Estoque is the only nullable decimal in the model, so a tank can exist with
                    // no stock value at all, as distinct from zero.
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

            // Second pass: relationships. Each property name used in HasForeignKey must match a
            // property already declared in the first pass.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    // Required many-to-one with cascade delete. MonitorId is NOT NULL, and
                    // deleting a monitor deletes its fueling records in the database.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Abastecimentos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
                    // The foreign key MonitorId is also the second column of the nozzle's
                    // composite key, so moving a nozzle to another monitor changes its key.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Bicos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Descarga", b =>
                {
                    // Deleting a tank cascades to its unloading records. Because the tank itself
                    // cascades from its monitor, a monitor delete removes these rows too.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Tanque", "Tanque")
                        .WithMany("Descargas")
                        .HasForeignKey("TanqueId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Tanque");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Medicao", b =>
                {
                    // Readings follow the same cascade as unloading records: monitor, then tank,
                    // then reading.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Tanque", "Tanque")
                        .WithMany("Medicoes")
                        .HasForeignKey("TanqueId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Tanque");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    // The top of the cascade chain. For example, deleting protocol 1 deletes its
                    // monitors, then their fueling records, nozzles and tanks, then those tanks'
                    // unloading records and readings, all in one statement.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Protocolo", "Protocolo")
                        .WithMany("Monitores")
                        .HasForeignKey("ProtocoloId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Protocolo");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
                {
                    // Tank to monitor is required with cascade delete, which links the tank-level
                    // cascades above to the monitor.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Tanques")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            // Third pass: the collection navigations on the principal side. Each pairs with a
            // WithMany name given above, so renaming one side without the other breaks the
            // relationship mapping.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    b.Navigation("Abastecimentos");

                    b.Navigation("Bicos");

                    b.Navigation("Tanques");
                });

            // Monitores is the inverse of MonitorCombustivel.Protocolo and lists the monitors that
            // use the protocol.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
                {
                    b.Navigation("Monitores");
                });

            // Descargas and Medicoes are the inverses of the Tanque navigations declared on
            // unloading records and readings.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
                {
                    b.Navigation("Descargas");

                    b.Navigation("Medicoes");
                });
#pragma warning restore 612, 618
        }
    }
}
