/*
 * Holds the relational shape of the ModelDb model as of its latest migration, for EF Core's
 * design-time tools: tables, columns, keys, indexes and relationships on SQL Server. When a new
 * migration is added, the tools compare the current model against the model built here, and the
 * differences become that migration's operations. BuildModel first declares each entity's columns,
 * key, indexes and table. Later blocks reopen entities by the same name to add foreign keys and
 * navigations, so both ends of each relationship already exist. Editing this file by hand changes
 * what the next generated migration contains.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

using Evnobex.FuelMonitor.EFModel;

#nullable disable

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    /// <summary>
    /// The attribute ties this snapshot to the ModelDb context. The migration tools use it to pick
    /// the snapshot that belongs to the context being migrated.
    /// </summary>
    [DbContext(typeof(ModelDb))]
    class ModelDbModelSnapshot : ModelSnapshot
    {
        /// <summary>
        /// Design-time tooling calls this to rebuild the last migrated model. Application queries
        /// do not use it. Entities are named by string, so the snapshot does not depend on the
        /// current shape of the entity classes.
        /// </summary>
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
            // Tables here all pass a schema to ToTable explicitly, so the default schema matters
            // only for objects created without one. 128 is the SQL Server identifier limit. EF
            // shortens generated names, such as index and key names, that would exceed it.
            modelBuilder
                .HasDefaultSchema("fmr")
                .HasAnnotation("ProductVersion", "9.0.10")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // This makes IDENTITY the model-wide value-generation strategy for SQL Server. Integer
            // keys marked ValueGeneratedOnAdd below become IDENTITY columns.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Abastecimento columns use the fmr03_ prefix. The exception is MonitorId, which
            // reuses the column name fmr02_id of the MonitorCombustivel key it points to.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    // The database assigns this bigint on insert, and EF reads it back into the
                    // entity after SaveChanges. Code must not set it on new rows.
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr03_id");

                    // This repeats the identity strategy for this specific column, so the
                    // generated column is IDENTITY.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // IsUnicode(false) yields varchar instead of nvarchar, so characters outside
                    // the column's code page are not stored faithfully. A value longer than 3
                    // characters makes SQL Server reject the insert or update.
                    b.Property<string>("BicoCodigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr03_bicocodigo");

                    // datetime2 has no time zone. Whatever DateTime value the caller sets is
                    // stored as given, with its Kind dropped.
                    b.Property<DateTime>("DataMovimento")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr03_datamovimento");

                    // decimal(18,3) allows 15 integer digits and 3 fractional digits. A reading
                    // like 123456.7891 cannot keep its fourth decimal place.
                    b.Property<decimal>("EncerranteFinal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_encerrantefinal");

                    // The column name is set explicitly and is spelled differently from the
                    // property name. Raw SQL must use the column name exactly as written here.
                    b.Property<decimal>("EncerranteInicial")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_encerranteincial");

                    // IdentFid1 is required (NOT NULL), but IdentFid2 below has no IsRequired and
                    // so allows NULL. Both are capped at 20 characters.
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

                    // This is the foreign key to MonitorCombustivel. The relationship itself, with
                    // its cascade delete, is declared in the Abastecimento block further down.
                    b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    b.Property<decimal>("Quantidade")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_quantidade");

                    // A required 200-character varchar. The same StrFull column shape appears on
                    // AbastecimentoIgnorado, Descarga and Medicao.
                    b.Property<string>("StrFull")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr03_strfull");

                    // No IsRequired, so the column is nullable. Inserting null is accepted.
                    b.Property<string>("TipoUso")
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr03_tipouso");

                    // The scale is 2, unlike the unit-price columns at scale 3. A total such as
                    // 12.345 cannot be stored with its third decimal place.
                    b.Property<decimal>("ValorTotal")
                        .HasPrecision(18, 2)
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("fmr03_valortotal");

                    b.Property<decimal>("ValorUnitarioOriginal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_valorunitariooriginal");

                    // The property and column names differ. EF maps them through HasColumnName, so
                    // renaming either side requires a new migration.
                    b.Property<decimal>("ValorUntiario")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_valorunitario");

                    b.Property<string>("VinculoInfo")
                        .HasMaxLength(60)
                        .IsUnicode(false)
                        .HasColumnType("varchar(60)")
                        .HasColumnName("fmr03_vinculoinfo");

                    // A single-column primary key on the identity Id. By convention on SQL Server
                    // it is clustered.
                    b.HasKey("Id");

                    // This index on the foreign-key column serves lookups of a monitor's
                    // Abastecimentos. It also lets the cascade delete from MonitorCombustivel find
                    // the rows to remove without a full table scan.
                    b.HasIndex("MonitorId");

                    b.ToTable("fmr03_abastecimentos", "fmr");
                });

            // This table has no foreign keys or navigations in the model. Its rows stand alone,
            // each with the raw StrFull and a Motivo.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.AbastecimentoIgnorado", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr11_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // A required varchar(200), so inserting a null Motivo fails.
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

            // MonitorId on this entity is a plain column. No relationship, constraint or index is
            // declared for it, so deleting a monitor leaves its Agendamento rows in place.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Agendamento", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("fmr06_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    // Without IsUnicode(false), this string maps to nvarchar and keeps any Unicode
                    // text, up to 200 characters.
                    b.Property<string>("Comando")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)")
                        .HasColumnName("fmr06_comando");

                    // Nullable. A row can exist with no execution time recorded, while
                    // DataSolicitacao below is always required.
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

                    // No max length, so the column is varchar(max). Length is not limited by the
                    // schema.
                    b.Property<string>("Parametro")
                        .IsUnicode(false)
                        .HasColumnType("varchar(max)")
                        .HasColumnName("fmr06_parametro");

                    // The column type is given directly as varchar(max), with no IsRequired, so
                    // null is allowed.
                    b.Property<string>("Resposta")
                        .HasColumnType("varchar(max)")
                        .HasColumnName("fmr06_resposta");

                    // A plain int with no default configured. EF inserts whatever the property
                    // holds, which is 0 on a new object unless code sets it.
                    b.Property<int>("Status")
                        .HasColumnType("int")
                        .HasColumnName("fmr06_status");

                    // Tentativas is also a plain int, starting from the CLR default of 0 unless
                    // code sets it.
                    b.Property<int>("Tentativas")
                        .HasColumnType("int")
                        .HasColumnName("fmr06_tentativas");

                    // Valor here is decimal(18,3), three fractional digits.
                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr06_valor");

                    b.HasKey("Id");

                    b.ToTable("fmr06_agendamentos", "fmr");
                });

            // Bico's Id has no ValueGeneratedOnAdd or identity. Because it is part of a composite
            // key, callers must supply it, and the same Id can repeat under different monitors.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
                    b.Property<int>("Id")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_id");

                    // MonitorId is both the second part of the primary key and the foreign key to
                    // MonitorCombustivel. Its column name matches the monitor's key column.
                    b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    // The property name CodigoMonitor maps to column fmr04_codigo. It is a
                    // required code of up to 3 characters.
                    b.Property<string>("CodigoMonitor")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr04_codigo");

                    // A non-null bit with no default. New rows store false unless the property is
                    // set.
                    b.Property<bool>("Desativado")
                        .HasColumnType("bit")
                        .HasColumnName("fmr04_desativado");

                    b.Property<string>("Descricao")
                        .IsRequired()
                        .HasMaxLength(120)
                        .IsUnicode(false)
                        .HasColumnType("varchar(120)")
                        .HasColumnName("fmr04_descricao");

                    // EscalaQuantidade and EscalaValorUnitario are plain int columns with no range
                    // constraint in the schema.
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

                    // The nullable PPAtivacao and PPTimeOut dates sit alongside the non-null
                    // PPAtivo flag below, so the dates can be NULL whatever the flag holds.
                    b.Property<DateTime?>("PPAtivacao")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr04_ppativacao");

                    b.Property<bool>("PPAtivo")
                        .HasColumnType("bit")
                        .HasColumnName("fmr04_ppativo");

                    b.Property<DateTime?>("PPTimeOut")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr04_pptimeout");

                    // ProdutoId is a plain int column. No relationship to a product table is
                    // modelled.
                    b.Property<int>("ProdutoId")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_produtoid");

                    b.Property<int>("Status")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_status");

                    // The running totals and last-value columns below all use decimal(18,3).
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

                    // Three per-level price columns, one for each of levels 0, 1 and 2, all
                    // decimal(18,3).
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

                    // In this composite key, Id comes first. The key index cannot serve a lookup
                    // by MonitorId alone, so the separate MonitorId index below exists.
                    b.HasKey("Id", "MonitorId");

                    // This index backs the foreign key, so a monitor's Bicos can be found and
                    // cascaded without scanning the table.
                    b.HasIndex("MonitorId");

                    b.ToTable("fmr04_bicos", "fmr");
                });

            // CartaoIdentFid uses a string key of up to 20 nvarchar characters. Nothing generates
            // it, so the caller sets it, and a duplicate value violates the primary key.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.CartaoIdentFid", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("fmr07_id");

                    b.Property<bool>("Desativado")
                        .HasColumnType("bit")
                        .HasColumnName("fmr07_desativado");

                    // FuncionarioId is stored as a plain uniqueidentifier. No relationship or
                    // index is declared for it.
                    b.Property<Guid>("FuncionarioId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr07_funcionarioid");

                    b.Property<string>("FuncionarioNome")
                        .IsRequired()
                        .HasMaxLength(60)
                        .HasColumnType("nvarchar(60)")
                        .HasColumnName("fmr07_funcionarionome");

                    // Nivel and Permissao are required strings of unlimited length
                    // (nvarchar(max)), so neither is indexable as a key column.
                    b.Property<string>("Nivel")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_nivel");

                    b.Property<string>("Permissao")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_permissao");

                    // This column carries the rel04_ prefix rather than fmr07_. Raw SQL against
                    // this table must use the name exactly as mapped here.
                    b.Property<string>("PosicaoMemoria")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("rel04_posicaomemoria");

                    // A non-null int. New rows start at 0 unless the property is set.
                    b.Property<int>("QtdeAbastecimentoAberto")
                        .HasColumnType("int")
                        .HasColumnName("fmr07_qtdeabastecimentoaberto");

                    b.HasKey("Id");

                    b.ToTable("fmr07_cartoesidentfid", "fmr");
                });

            // This entity's table lives in the mq schema, not fmr. Migrations emit a
            // schema-creation step for any schema the model uses.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.ConexaoMQ", b =>
                {
                    // A caller-supplied string key of up to 40 characters. Nothing generates it.
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("nvarchar(40)")
                        .HasColumnName("sis01_id");

                    // ClienteId and ClienteTipo are required varchar columns of 45 and 3
                    // characters.
                    b.Property<string>("ClienteId")
                        .IsRequired()
                        .HasMaxLength(45)
                        .IsUnicode(false)
                        .HasColumnType("varchar(45)")
                        .HasColumnName("sis01_clienteid");

                    b.Property<string>("ClienteTipo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("sis01_clientetipo");

                    b.Property<DateTime>("DataAdd")
                        .HasColumnType("datetime2")
                        .HasColumnName("sis01_dataadd");

                    b.HasKey("Id");

                    b.ToTable("sis01_conexoes", "mq");
                });

            // Descarga stores paired Inicial/Final readings (height, temperature, volumes) plus
            // dates for the start and end, all required except DataSync.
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

                    // Nullable, so a row can exist before any DataSync value is recorded.
                    b.Property<DateTime?>("DataSync")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr09_datasync");

                    b.Property<string>("StrFull")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr09_strfull");

                    // The tank code string is stored beside the TanqueId foreign key. The schema
                    // does not require the two to agree.
                    b.Property<string>("TanqueCodigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr09_tanquecodigo");

                    // TanqueId is the foreign key to Tanque, and its column is named after
                    // Tanque's key column fmr08_id.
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

                    // This index supports the Tanque relationship declared below and its cascade
                    // delete.
                    b.HasIndex("TanqueId");

                    b.ToTable("fmr09_descargas", "fmr");
                });

            // This entity's Guid key has no ValueGeneratedOnAdd, so EF does not generate it and
            // the caller must assign it before inserting.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.InformacaoDoSistema", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("sis00_id");

                    // Every string column in this entity is optional varchar: AtivacaoId and
                    // EmpresaId of 38 characters, MQUrl of 200, and both version columns of 20.
                    b.Property<string>("AtivacaoId")
                        .HasMaxLength(38)
                        .IsUnicode(false)
                        .HasColumnType("varchar(38)")
                        .HasColumnName("sis00_ativacaoid");

                    b.Property<string>("EmpresaId")
                        .HasMaxLength(38)
                        .IsUnicode(false)
                        .HasColumnType("varchar(38)")
                        .HasColumnName("sis00_empresaid");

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

            // LogEvento uses a bigint identity key like Abastecimento and Descarga.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.LogEvento", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log01_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // Chamada and Excecao are nullable varchar(max). Mensagem below is the same
                    // type but required.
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

                    // Nivel and Sessao are required strings of up to 50 characters. Origem is
                    // optional, up to 250.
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

            // Medicao has one row per tank reading, linked to Tanque through TanqueId with the
            // same column naming as Descarga.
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

                    // With ValueGeneratedOnAdd and a default of false, EF leaves the column out of
                    // INSERTs when the property is false and lets the database default fill it.
                    // When it is true, the value is sent. Both paths store the intended value.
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

                    // VolumeComplementar is the fifth volume-like column here, also decimal(18,3).
                    b.Property<decimal>("VolumeComplementar")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr10_volumecomplementar");

                    b.HasKey("Id");

                    b.HasIndex("TanqueId");

                    b.ToTable("fmr10_medicoes", "fmr");
                });

            // The Guid key is ValueGeneratedOnAdd without identity. The SQL Server provider
            // generates the value on the client when an entity is added without one, so the insert
            // already includes the key.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    // Like PrimeiraLeitura, these bool flags default to false in the database. EF
                    // sends only true values and lets the default supply false.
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

                    // Codigo allows at most 2 characters, fewer than the 3-character codes on Bico
                    // and Tanque.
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

                    // Endereco (up to 35 characters) and Porta are both required, non-null
                    // columns.
                    b.Property<string>("Endereco")
                        .IsRequired()
                        .HasMaxLength(35)
                        .IsUnicode(false)
                        .HasColumnType("varchar(35)")
                        .HasColumnName("fmr02_endereco");

                    // The longest column name in the model, still well under the 128-character
                    // limit set above.
                    b.Property<bool>("PermiteIdentificadorSemFuncionario")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bit")
                        .HasDefaultValue(false)
                        .HasColumnName("fmr02_permiteidentificadorsemfuncionario");

                    b.Property<int>("Porta")
                        .HasColumnType("int")
                        .HasColumnName("fmr02_porta");

                    // ProtocoloId is a smallint foreign key to Protocolo, with the column named
                    // after Protocolo's key fmr01_id.
                    b.Property<short>("ProtocoloId")
                        .HasColumnType("smallint")
                        .HasColumnName("fmr01_id");

                    // This Tipo has no IsUnicode(false), so it becomes nvarchar(3), while
                    // Protocolo.Tipo is varchar(3).
                    b.Property<string>("Tipo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)")
                        .HasColumnName("fmr02_tipo");

                    // TipoComunicacao is a required varchar of up to 6 characters.
                    b.Property<string>("TipoComunicacao")
                        .IsRequired()
                        .HasMaxLength(6)
                        .IsUnicode(false)
                        .HasColumnType("varchar(6)")
                        .HasColumnName("fmr02_tipocomunicacao");

                    b.HasKey("Id");

                    // This index backs the Protocolo foreign key and its cascade delete.
                    b.HasIndex("ProtocoloId");

                    b.ToTable("fmr02_monitorescombustivel", "fmr");
                });

            // PrecoPersonalizado has a composite key of ProdutoId and IdentificadorId. Neither
            // part is generated, and no relationships are declared, so the table is
            // self-contained.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.PrecoPersonalizado", b =>
                {
                    b.Property<int>("ProdutoId")
                        .HasColumnType("int")
                        .HasColumnName("fmr05_produtoid");

                    // As part of the primary key, IdentificadorId is NOT NULL even though no
                    // IsRequired appears. It holds up to 20 nvarchar characters.
                    b.Property<string>("IdentificadorId")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("fmr05_identificadorid");

                    // Nivel, TipoValor and Valor are non-null. The int columns default to 0 on new
                    // objects unless set.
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

            // Protocolo uses a smallint identity, so at most 32767 positive key values can be
            // generated.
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

            // Tanque's Guid key is neither generated nor identity, so callers must set it before
            // adding a Tanque.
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

                    // Estoque is the nullable decimal in this entity. A tank can have no stored
                    // stock value.
                    b.Property<decimal?>("Estoque")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr08_estoque");

                    // MonitorId is the foreign key to MonitorCombustivel, declared with its
                    // cascade in the Tanque block below.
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

                    // This index backs the Monitor foreign key on Tanque.
                    b.HasIndex("MonitorId");

                    b.ToTable("fmr08_tanques", "fmr");
                });

            // This reopens Abastecimento to add its relationship. Deleting a MonitorCombustivel
            // makes the database delete its Abastecimentos, and IsRequired makes MonitorId
            // non-optional.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Abastecimentos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    // This registers Monitor as the navigation on the dependent side, so EF can
                    // load and fix up the principal.
                    b.Navigation("Monitor");
                });

            // Because MonitorId is also part of Bico's primary key, the cascade removes every Bico
            // under a deleted monitor. No Bico row can outlive its monitor.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Bicos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            // Descarga rows are deleted by the database when their Tanque is deleted.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Descarga", b =>
                {
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Tanque", "Tanque")
                        .WithMany("Descargas")
                        .HasForeignKey("TanqueId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Tanque");
                });

            // Medicao rows likewise cascade from Tanque.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Medicao", b =>
                {
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Tanque", "Tanque")
                        .WithMany("Medicoes")
                        .HasForeignKey("TanqueId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Tanque");
                });

            // Cascades chain. Deleting a Protocolo deletes its monitors, which deletes their
            // Abastecimentos, Bicos and Tanques, and through the Tanques their Descargas and
            // Medicoes.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Protocolo", "Protocolo")
                        .WithMany("Monitores")
                        .HasForeignKey("ProtocoloId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Protocolo");
                });

            // Tanque cascades from MonitorCombustivel, which links the monitor's cascade to
            // Descarga and Medicao through Tanque.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
                {
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Tanques")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            // These are the inverse collection navigations, matching the WithMany names used in
            // the relationship blocks above.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    b.Navigation("Abastecimentos");

                    b.Navigation("Bicos");

                    b.Navigation("Tanques");
                });

            // Protocolo's Monitores collection is the inverse of MonitorCombustivel.Protocolo.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
                {
                    b.Navigation("Monitores");
                });

            // Tanque's Descargas and Medicoes collections are the inverses of the Tanque
            // navigations on those entities.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
                {
                    b.Navigation("Descargas");

                    b.Navigation("Medicoes");
                });
        }
    }
}
