/*
 * Renames the column sis00_idsistema to sis00_ativacaoid in the fmr02_monitorescombustivel table
 * of the fmr schema, keeping its data and type, and Down renames it back. EF Core discovers the
 * class through its attributes, ties it to the ModelDb context and orders it among the other
 * migrations by its ID. BuildTargetModel records the whole entity model as it stands once Up has
 * run: tables, column types, keys, indexes and the relationships among them. In that snapshot
 * MonitorCombustivel.AtivacaoId maps to the new column name, so the rename and the model agree.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Evnobex.FuelMonitor.EFModel.Migrations;

#nullable disable

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    /// <summary>
    /// DbContext links this migration to ModelDb, so only that context's migrator applies it. The
    /// Migration ID is the key EF writes to the migrations history table and the string by which it
    /// sorts migrations. Changing it would make EF treat this as a new, unapplied migration and run
    /// the rename a second time against a column that no longer has the old name.
    /// </summary>
    [DbContext(typeof(ModelDb))]
    [Migration("20241015190259_009")]
    public class RenameMonitorActivationColumn : Migration
    {
        /// <summary>
        /// Up is the forward step that EF runs when the database is moved to this migration or to
        /// any later one. It contains a single operation, so the step either applies the rename or
        /// fails without partly changing the table.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // RenameColumn changes only the name, so the stored values, the uniqueidentifier type
            // and the nullability stay as they were, which a drop followed by an add would lose.
            // The schema and table must name the existing table exactly, and the old name must
            // still exist when this runs.
            migrationBuilder.RenameColumn(name: "sis00_idsistema", schema: "fmr", table: "fmr02_monitorescombustivel", newName: "sis00_ativacaoid");
        }

        /// <summary>
        /// Down undoes Up and is run when the database is rolled back to an earlier migration. It
        /// must be the exact mirror of Up, or a round trip of Up and then Down would leave the
        /// table with a column name that earlier migrations do not expect.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Swaps the names from Up: the current name sis00_ativacaoid becomes the previous
            // sis00_idsistema again, on the same schema and table.
            migrationBuilder.RenameColumn(name: "sis00_ativacaoid", schema: "fmr", table: "fmr02_monitorescombustivel", newName: "sis00_idsistema");

        }

        /// <summary>
        /// Builds the model that describes the database once this migration has run, and EF reads
        /// it through the migration's TargetModel. Each entity is named by a string instead of a
        /// CLR type, so the snapshot still holds if a class is later renamed. The first pass over
        /// the entities declares columns, keys and tables, and later passes add the relationships
        /// and navigations.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Unqualified tables go to fmr, although every ToTable call below also passes fmr
            // explicitly. The 128 annotation is the SQL Server identifier limit, and EF shortens
            // any generated key, index or constraint name longer than this to fit it.
            modelBuilder
                .HasDefaultSchema("fmr")
                .HasAnnotation("ProductVersion", "7.0.17")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Makes IDENTITY the model-wide value generation strategy on SQL Server, and each
            // integer key below that also calls UseIdentityColumn gets an IDENTITY column, with
            // the database assigning its value on insert.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Abastecimento lives in fmr03_abastecimentos, and every row belongs to one
            // MonitorCombustivel through MonitorId, as set up in the relationship block further
            // down.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
            {
                // A bigint identity key, so values come from the database on insert and the column
                // can count up to 9,223,372,036,854,775,807 before overflowing.
                b.Property<long>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasColumnName("fmr03_id");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                // IsRequired makes the column NOT NULL, and IsUnicode(false) with a length of 3
                // gives varchar(3). A longer string is rejected by SQL Server on insert unless it
                // is trimmed first.
                b.Property<string>("BicoCodigo")
                    .IsRequired()
                    .HasMaxLength(3)
                    .IsUnicode(false)
                    .HasColumnType("varchar(3)")
                    .HasColumnName("fmr03_bicocodigo");

                b.Property<DateTime>("DataMovimento")
                    .HasColumnType("datetime2")
                    .HasColumnName("fmr03_datamovimento");

                // decimal(18,3) allows 15 digits before the point and 3 after. For example,
                // 1234.5678 is stored as 1234.568, and any value of 10^15 or more does not fit and
                // fails on save.
                b.Property<decimal>("EncerranteFinal")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr03_encerrantefinal");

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

                // Unlike IdentFid1 above, this column has no IsRequired, so it is nullable and a
                // row may carry only one identifier.
                b.Property<string>("IdentFid2")
                    .HasMaxLength(20)
                    .IsUnicode(false)
                    .HasColumnType("varchar(20)")
                    .HasColumnName("fmr03_identfid2");

                // The foreign key column reuses the name fmr02_id, which is also the key column of
                // fmr02_monitorescombustivel, so the two tables join on the same column name.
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

                // Here the scale is 2 instead of 3, so 10.125 is rounded to two decimal places on
                // save while the per-unit value columns keep three.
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

                // Id is the only key, so two rows with the same StrFull or the same movement date
                // are still distinct records.
                b.HasKey("Id");

                // Indexes the foreign key so that loading a monitor's Abastecimentos, and the
                // cascade delete from a monitor, can seek on fmr02_id instead of scanning the
                // table.
                b.HasIndex("MonitorId");

                b.ToTable("fmr03_abastecimentos", "fmr");
            });

            // AbastecimentoIgnorado has no foreign key or navigation anywhere in this model. Its
            // rows stand alone, holding a required reason and the raw StrFull text of up to 200
            // characters each.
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

            // Agendamento uses an int identity key, which overflows after 2,147,483,647 rows. Its
            // MonitorId is a plain uniqueidentifier column with no relationship configured below,
            // so the database does not check that it names an existing monitor.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Agendamento", b =>
            {
                b.Property<int>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("int")
                    .HasColumnName("fmr06_id");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                // Comando and MonitorComando keep the default Unicode setting and so map to
                // nvarchar, while Parametro sets IsUnicode(false) and maps to varchar.
                b.Property<string>("Comando")
                    .IsRequired()
                    .HasMaxLength(200)
                    .HasColumnType("nvarchar(200)")
                    .HasColumnName("fmr06_comando");

                // Nullable datetime2, so a row can exist with DataExecucao null, while
                // DataSolicitacao below is NOT NULL.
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

                // varchar(max) with no length limit and no IsRequired, so Resposta may be null or
                // of any length up to the SQL Server maximum.
                b.Property<string>("Resposta")
                    .HasColumnType("varchar(max)")
                    .HasColumnName("fmr06_resposta");

                b.Property<int>("Status")
                    .HasColumnType("int")
                    .HasColumnName("fmr06_status");

                // Status and Tentativas are plain NOT NULL int columns with no default value, so
                // every insert must supply them from the entity.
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

            // Bico sits in fmr04_bicos, and its identity comes from a pair of values, its own Id
            // and the owning MonitorId.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
            {
                // This Id has neither ValueGeneratedOnAdd nor UseIdentityColumn, so the
                // application must set it. As part of a composite key, it is not an IDENTITY
                // column.
                b.Property<int>("Id")
                    .HasColumnType("int")
                    .HasColumnName("fmr04_id");

                b.Property<Guid>("MonitorId")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("fmr02_id");

                b.Property<int>("CasasDecimais")
                    .HasColumnType("int")
                    .HasColumnName("fmr04_casasdecimais");

                // The CLR property CodigoMonitor is stored in the column fmr04_codigo, so queries
                // written against the database must use the column name shown here.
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

                // The three PP columns pair a NOT NULL bit with two nullable datetime2 values, so
                // PPAtivacao and PPTimeOut can be null whatever PPAtivo holds.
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

                // Three price columns of the same decimal(18,3) type, one for each of the levels
                // 0, 1 and 2, with each value mapped to its own column.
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

                // The composite key (Id, MonitorId) lets two monitors each have a Bico with the
                // same Id. A second row with the same pair fails on the primary key.
                b.HasKey("Id", "MonitorId");

                // The primary key leads with Id, so it does not help lookups by MonitorId alone,
                // and this separate index serves the foreign key and the cascade from the monitor.
                b.HasIndex("MonitorId");

                b.ToTable("fmr04_bicos", "fmr");
            });

            // CartaoIdentFid is keyed by a string of up to 20 characters supplied by the caller.
            // No generation is configured, so inserting an existing Id fails on the primary key.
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

                // Nivel and Permissao are required nvarchar(max) columns, so they accept text of
                // any length but not null.
                b.Property<string>("Nivel")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("fmr07_nivel");

                b.Property<string>("Permissao")
                    .IsRequired()
                    .HasColumnType("nvarchar(max)")
                    .HasColumnName("fmr07_permissao");

                // This property maps to a column named with a different prefix from the other
                // fmr07 columns of this table, and the name given here is the one EF uses in SQL.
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

            // Descarga lives in fmr09_descargas and belongs to one Tanque through TanqueId. It
            // stores start and end readings of height, temperature and several volumes as pairs of
            // columns.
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

                // DataSync is the only nullable date on this entity, so a row can be saved before
                // that value exists.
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

                // The foreign key column takes the name fmr08_id of the Tanque key column,
                // matching the same pattern used for the monitor keys.
                b.Property<Guid>("TanqueId")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("fmr08_id");

                // Each Inicial/Final pair uses the same decimal(18,3) type, so a difference such
                // as VolumeFinal minus VolumeInicial computed in SQL keeps three decimal places.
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

            // InformacaoDoSistema has a Guid key with no value generation, so the caller must
            // supply sis00_id. No relationship ties this table to the column renamed by Up, whose
            // name also starts with sis00.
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

                // Although its columns share the sis00 prefix rather than fmr, this table is still
                // placed in the fmr schema.
                b.ToTable("sis00_informacoesdosistema", "fmr");
            });

            // LogEvento writes to log01_eventos with a bigint identity key. It has no
            // relationships, so log rows survive the deletion of any other entity.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.LogEvento", b =>
            {
                b.Property<long>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bigint")
                    .HasColumnName("log01_id");

                SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                // Chamada and Excecao are nullable varchar(max), while Mensagem below is the same
                // type but required, so an event must carry a message even when it has no
                // exception.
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

                // Sessao is required with a limit of 50 characters, and a longer value fails on
                // insert.
                b.Property<string>("Sessao")
                    .IsRequired()
                    .HasMaxLength(50)
                    .IsUnicode(false)
                    .HasColumnType("varchar(50)")
                    .HasColumnName("log01_sessao");

                b.HasKey("Id");

                b.ToTable("log01_eventos", "fmr");
            });

            // Medicao stores one reading of a Tanque in fmr10_medicoes, linked through TanqueId
            // with a cascade delete.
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

                // ValueGeneratedOnAdd together with a database default of false means EF leaves
                // this column out of the INSERT when the property holds the CLR default false. The
                // column then takes its default, which is also false, so a saved value is false
                // unless the entity sets true.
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

                // VolumeComplementar is a NOT NULL decimal(18,3) with no default, so every Medicao
                // insert must carry a value for it.
                b.Property<decimal>("VolumeComplementar")
                    .HasPrecision(18, 3)
                    .HasColumnType("decimal(18,3)")
                    .HasColumnName("fmr10_volumecomplementar");

                b.HasKey("Id");

                b.HasIndex("TanqueId");

                b.ToTable("fmr10_medicoes", "fmr");
            });

            // MonitorCombustivel is the central table: Abastecimento, Bico and Tanque rows hang
            // off its key, and it in turn belongs to a Protocolo.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
            {
                // A Guid key marked ValueGeneratedOnAdd but with no IDENTITY, so EF assigns the
                // value on the client when the entity is added, unless the caller has already set
                // one.
                b.Property<Guid>("Id")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("fmr02_id");

                // The four bool columns with HasDefaultValue(false) follow the same rule as
                // PrimeiraLeitura: a false value is left to the database default, and only true is
                // written explicitly.
                b.Property<bool>("AdotarDataHoraPC")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasDefaultValue(false)
                    .HasColumnName("fmr02_adotardatahorapc");

                // This is the column that Up renames, so its name here must be the new one. Being
                // Guid?, it maps to a nullable uniqueidentifier, and no relationship is configured
                // for it in this model.
                b.Property<Guid?>("AtivacaoId")
                    .HasColumnType("uniqueidentifier")
                    .HasColumnName("sis00_ativacaoid");

                b.Property<bool>("BufferAtivo")
                    .ValueGeneratedOnAdd()
                    .HasColumnType("bit")
                    .HasDefaultValue(false)
                    .HasColumnName("fmr02_bufferativo");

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

                // Porta is a NOT NULL int with no default, so every insert must supply it.
                b.Property<int>("Porta")
                    .HasColumnType("int")
                    .HasColumnName("fmr02_porta");

                // A smallint foreign key stored under fmr01_id, the key column name of the
                // Protocolo table, so its type must stay short to match that key.
                b.Property<short>("ProtocoloId")
                    .HasColumnType("smallint")
                    .HasColumnName("fmr01_id");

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

                // Id is the only key, so nothing in this model stops two monitors from sharing the
                // same Codigo.
                b.HasKey("Id");

                // Indexes the protocol foreign key so that the cascade from Protocolo and lookups
                // by protocol can seek on fmr01_id.
                b.HasIndex("ProtocoloId");

                b.ToTable("fmr02_monitorescombustivel", "fmr");
            });

            // PrecoPersonalizado has no foreign keys in this model. Its rows refer to a product
            // and an identifier only through plain column values.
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

                // The composite key (ProdutoId, IdentificadorId) allows one price row per product
                // and identifier. As a key column, IdentificadorId is NOT NULL even without
                // IsRequired.
                b.HasKey("ProdutoId", "IdentificadorId");

                b.ToTable("fmr05_precopersonalizado", "fmr");
            });

            // Protocolo uses a smallint identity, so the table can hold at most 32,767 rows before
            // the identity overflows.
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

            // Tanque holds the tanks of a monitor, and Descarga and Medicao rows point at it.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
            {
                // Like the Bico key, this Guid has no value generation configured, so the
                // application must set it before insert. A repeated value fails on the primary
                // key.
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

                // Estoque is the only nullable decimal in the model, so a null here means no value
                // was stored, which is different from a stock of zero.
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

            // From here on the entities are revisited only to add relationships, which EF combines
            // with the column definitions given for the same names above.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
            {
                // Required many-to-one with cascade delete: deleting a MonitorCombustivel row also
                // deletes its Abastecimento rows, and an Abastecimento cannot exist without a
                // matching fmr02_id.
                b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                    .WithMany("Abastecimentos")
                    .HasForeignKey("MonitorId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Monitor");
            });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
            {
                // Bico follows the same cascade, so removing a monitor also removes each of its
                // Bico rows, whose composite key contains the monitor's Id.
                b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                    .WithMany("Bicos")
                    .HasForeignKey("MonitorId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Monitor");
            });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Descarga", b =>
            {
                // Deleting a Tanque cascades to its Descarga rows, and each Descarga requires an
                // existing Tanque key in fmr08_id.
                b.HasOne("Evnobex.FuelMonitor.BaseModels.Tanque", "Tanque")
                    .WithMany("Descargas")
                    .HasForeignKey("TanqueId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Tanque");
            });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Medicao", b =>
            {
                // Medicao rows are deleted together with their Tanque in the same way as Descarga.
                b.HasOne("Evnobex.FuelMonitor.BaseModels.Tanque", "Tanque")
                    .WithMany("Medicoes")
                    .HasForeignKey("TanqueId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Tanque");
            });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
            {
                // This cascade starts the longest chain in the model: deleting a Protocolo deletes
                // its monitors, which deletes their Abastecimento, Bico and Tanque rows, which in
                // turn deletes the Descarga and Medicao rows of those tanks.
                b.HasOne("Evnobex.FuelMonitor.BaseModels.Protocolo", "Protocolo")
                    .WithMany("Monitores")
                    .HasForeignKey("ProtocoloId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Protocolo");
            });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
            {
                // Tanque depends on MonitorCombustivel through MonitorId, which makes it the
                // middle link between a monitor and the Descarga and Medicao tables.
                b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                    .WithMany("Tanques")
                    .HasForeignKey("MonitorId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("Monitor");
            });

            // Declares the collection side of the three relationships above. The names must match
            // the WithMany strings, or EF would treat them as different navigations.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
            {
                b.Navigation("Abastecimentos");

                b.Navigation("Bicos");

                b.Navigation("Tanques");
            });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
            {
                // Collection side of the Protocolo to MonitorCombustivel relationship, named to
                // match WithMany("Monitores").
                b.Navigation("Monitores");
            });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
            {
                // Collection sides for the two tank relationships, paired by name with
                // WithMany("Descargas") and WithMany("Medicoes").
                b.Navigation("Descargas");

                b.Navigation("Medicoes");
            });
        }
    }
}
