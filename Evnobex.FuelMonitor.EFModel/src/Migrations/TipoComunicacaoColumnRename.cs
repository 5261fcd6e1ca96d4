/*
 * Renames the communication-type column of the fuel monitor table from its cmb03_ name to
 * fmr02_tipocomunicacao and widens it from varchar(5) to varchar(6). Down undoes both steps.
 * BuildTargetModel does not touch the database: it records the whole model as it stands once this
 * migration is applied, first every entity with its columns and keys, then the relationships
 * between them. The Migration and DbContext attributes bind the class to ModelDb and give the id
 * under which EF Core orders and records applied migrations.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ModelDb))]
    [Migration("20230222173702_002")]
    public class TipoComunicacaoColumnRename : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The rename must run before the AlterColumn below, because that call names the column
            // by its new name and would not find it under the old one.
            migrationBuilder.RenameColumn(
                name: "cmb03_tipocomunicacao", table: "fmr02_monitorescombustivel", newName: "fmr02_tipocomunicacao", schema: "fmr");

            // Widening from five to six characters keeps every stored value. The old type, unicode
            // and length are passed so the generated ALTER describes the exact change, and
            // nullable false keeps the NOT NULL constraint.
            migrationBuilder.AlterColumn<string>(
                name: "fmr02_tipocomunicacao", table: "fmr02_monitorescombustivel", type: "varchar(6)", unicode: false, maxLength: 6, schema: "fmr", nullable: false,
                oldClrType: typeof(string), oldType: "varchar(5)", oldUnicode: false, oldMaxLength: 5);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down mirrors Up step by step: the column gets its old name first, so the following
            // AlterColumn has to use the cmb03_ name.
            migrationBuilder.RenameColumn(
                name: "fmr02_tipocomunicacao", table: "fmr02_monitorescombustivel", newName: "cmb03_tipocomunicacao", schema: "fmr");

            // Narrowing back to varchar(5) assumes no stored value is longer than five characters,
            // since a six-character value no longer fits the column.
            migrationBuilder.AlterColumn<string>(
                name: "cmb03_tipocomunicacao", table: "fmr02_monitorescombustivel", type: "varchar(5)", unicode: false, maxLength: 5, schema: "fmr", nullable: false,
                oldClrType: typeof(string), oldType: "varchar(6)", oldUnicode: false, oldMaxLength: 6);
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Every table below also passes "fmr" to ToTable, so the default schema only matters
            // for objects that name no schema. The 128 limit matches SQL Server's identifier
            // length.
            modelBuilder
                .HasDefaultSchema("fmr")
                .HasAnnotation("ProductVersion", "7.0.3")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Sets identity columns as the model-wide default for SQL Server key generation. The
            // per-property UseIdentityColumn calls below state seed and step explicitly.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Fuelling records. Each row belongs to one monitor through MonitorId, and the
            // relationship itself is declared near the end of the method.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    // bigint gives the key room for a very large number of records.
                    // ValueGeneratedOnAdd means EF Core leaves the value to the database on
                    // insert.
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr03_id");

                    // Seed 1 and increment 1: the first inserted row gets 1, the next gets 2, and
                    // so on.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

                    // IsUnicode(false) plus the length gives varchar(3), so the column holds at
                    // most three single-byte characters.
                    b.Property<string>("BicoCodigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr03_bicocodigo");

                    // datetime2 with no stated precision takes SQL Server's default, which stores
                    // fractions of a second.
                    b.Property<DateTime>("DataMovimento")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr03_datamovimento");

                    // decimal(18,3) allows 15 digits before the point and 3 after, so
                    // 123456789012345.678 is the largest value of that shape.
                    b.Property<decimal>("EncerranteFinal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_encerrantefinal");

                    b.Property<decimal>("EncerranteInicial")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_encerranteincial");

                    // IdentFid1 is required while IdentFid2 below has no IsRequired, so only the
                    // second may be NULL.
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

                    // The foreign key column reuses the name fmr02_id, the same name as the
                    // monitor table's key column.
                    b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    b.Property<decimal>("Quantidade")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_quantidade");

                    // The longest required string here, at 200 single-byte characters.
                    b.Property<string>("StrFull")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr03_strfull");

                    // Optional, since IsRequired is not called.
                    b.Property<string>("TipoUso")
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr03_tipouso");

                    // ValorTotal keeps 2 decimal places, while the unit values around it keep 3.
                    b.Property<decimal>("ValorTotal")
                        .HasPrecision(18, 2)
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("fmr03_valortotal");

                    b.Property<decimal>("ValorUnitarioOriginal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_valorunitariooriginal");

                    // The property name is used exactly as the entity class declares it, and maps
                    // to fmr03_valorunitario.
                    b.Property<decimal>("ValorUntiario")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_valorunitario");

                    b.Property<string>("VinculoInfo")
                        .HasMaxLength(60)
                        .IsUnicode(false)
                        .HasColumnType("varchar(60)")
                        .HasColumnName("fmr03_vinculoinfo");

                    // Single-column key on the identity Id.
                    b.HasKey("Id");

                    // The index on MonitorId supports finding a monitor's records and checking the
                    // foreign key.
                    b.HasIndex("MonitorId");

                    // The table is placed in the fmr schema explicitly.
                    b.ToTable("fmr03_abastecimentos", "fmr");
                });

            // Scheduled commands. None of its strings call IsUnicode(false), so they map to
            // nvarchar, unlike most other tables here.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Agendamento", b =>
                {
                    // An int identity, seeded and stepped by 1 below.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("fmr06_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

                    b.Property<string>("BicoCodigo")
                        .HasMaxLength(3)
                        .HasColumnType("nvarchar(3)")
                        .HasColumnName("fmr06_bicocodigo");

                    // int? makes the column nullable, so a row need not point at a nozzle id.
                    b.Property<int?>("BicoId")
                        .HasColumnType("int")
                        .HasColumnName("fmr06_bicoid");

                    // Comando is the only required string in this entity.
                    b.Property<string>("Comando")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)")
                        .HasColumnName("fmr06_comando");

                    // DataExecucao is nullable while DataSolicitacao is not, so a row can exist
                    // before it has an execution time.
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

                    // This model declares no relationship for Agendamento, so fmr06_monitorid is a
                    // plain column here, with no foreign key or index.
                    b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr06_monitorid");

                    b.Property<string>("Resposta")
                        .HasMaxLength(400)
                        .HasColumnType("nvarchar(400)")
                        .HasColumnName("fmr06_resposta");

                    b.Property<int>("Status")
                        .HasColumnType("int")
                        .HasColumnName("fmr06_status");

                    b.Property<int>("Tentativas")
                        .HasColumnType("int")
                        .HasColumnName("fmr06_tentativas");

                    // The column type is set directly as decimal(18,2), without a HasPrecision
                    // call.
                    b.Property<decimal>("Valor")
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("fmr06_valor");

                    // With no index on MonitorId, filtering by monitor has only the key index to
                    // use.
                    b.HasKey("Id");

                    b.ToTable("fmr06_agendamentos", "fmr");
                });

            // Nozzles. Each row is identified by its own number together with the monitor it
            // belongs to.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
                    // Id has no ValueGeneratedOnAdd or identity setting, so the application must
                    // supply it on insert.
                    b.Property<int>("Id")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_id");

                    // MonitorId is part of the key, so the same Id may repeat under different
                    // monitors but not within one.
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

                    // The nullable PP dates sit beside the PPAtivo flag below. Only the flag is
                    // non-nullable.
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

                    // Three per-level prices, Nivel0 to Nivel2, each decimal(18,3) in its own
                    // column.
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

                    // Composite key in the order Id, MonitorId. Because MonitorId is not its
                    // leading column, the key index does not serve lookups by MonitorId alone.
                    b.HasKey("Id", "MonitorId");

                    // This index covers lookups by monitor, which the composite key index cannot
                    // serve efficiently.
                    b.HasIndex("MonitorId");

                    b.ToTable("fmr04_bicos", "fmr");
                });

            // Identification cards. The table has no relationship to other entities in this model.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.CartaoIdentFid", b =>
                {
                    // A string key of up to 20 characters with no value generation, so each card
                    // row is inserted with its Id already set.
                    b.Property<string>("Id")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("fmr07_id");

                    b.Property<bool>("Desativado")
                        .HasColumnType("bit")
                        .HasColumnName("fmr07_desativado");

                    // FuncionarioId is a non-nullable Guid column with no foreign key in this
                    // model.
                    b.Property<Guid>("FuncionarioId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr07_funcionarioid");

                    b.Property<string>("FuncionarioNome")
                        .IsRequired()
                        .HasMaxLength(60)
                        .HasColumnType("nvarchar(60)")
                        .HasColumnName("fmr07_funcionarionome");

                    // Nivel and Permissao are required and unbounded nvarchar(max) columns.
                    b.Property<string>("Nivel")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_nivel");

                    b.Property<string>("Permissao")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_permissao");

                    // The column name carries the rel04_ prefix while the table's other columns
                    // use fmr07_.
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

            // System information: a Guid key plus three optional strings of up to 200, 20 and 20
            // single-byte characters.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.InformacaoDoSistema", b =>
                {
                    // No ValueGeneratedOnAdd, so the Id is written by the application.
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

            // Event log. The message, extra call data and exception text are unbounded
            // varchar(max).
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.LogEvento", b =>
                {
                    // bigint identity key, seeded and stepped by 1 below, so it grows with every
                    // logged event.
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log01_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

                    // Optional, since IsRequired is not called.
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

                    // Mensagem, Nivel and Sessao are the required fields, so an event cannot be
                    // saved without them.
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

            // Fuel monitors. Fuelling records and nozzles depend on this table, and it depends on
            // Protocolo.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    // The Guid key is generated on add instead of by an identity column, so EF
                    // Core supplies the value when the entity's Id is left at its default.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    // Each bool here has a database default of false and is marked generated on
                    // add. EF Core may then leave a false value out of the INSERT and let the
                    // default fill it, and the stored result is false either way.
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

                    // Codigo holds at most two single-byte characters and is required.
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

                    // ProtocoloId maps to fmr01_id, the key column name of the protocol table, and
                    // is smallint to match that key's type.
                    b.Property<short>("ProtocoloId")
                        .HasColumnType("smallint")
                        .HasColumnName("fmr01_id");

                    // Matches the state Up produces: renamed to fmr02_tipocomunicacao, varchar(6),
                    // NOT NULL.
                    b.Property<string>("TipoComunicacao")
                        .IsRequired()
                        .HasMaxLength(6)
                        .IsUnicode(false)
                        .HasColumnType("varchar(6)")
                        .HasColumnName("fmr02_tipocomunicacao");

                    b.HasKey("Id");

                    // The index on ProtocoloId backs the foreign key to Protocolo and lookups of a
                    // protocol's monitors.
                    b.HasIndex("ProtocoloId");

                    b.ToTable("fmr02_monitorescombustivel", "fmr");
                });

            // Custom prices, one row per product and identifier pair, with no relationships in
            // this model.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.PrecoPersonalizado", b =>
                {
                    b.Property<int>("ProdutoId")
                        .HasColumnType("int")
                        .HasColumnName("fmr05_produtoid");

                    // IdentificadorId is a key column. EF Core makes key columns NOT NULL even
                    // though the property is a string without IsRequired.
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

                    // A double stored in a float(18) column, carrying a precision annotation of 18
                    // and 3.
                    b.Property<double>("Valor")
                        .HasPrecision(18, 3)
                        .HasColumnType("float(18)")
                        .HasColumnName("fmr05_valor");

                    // Composite key with ProdutoId first. Neither part is generated, so both are
                    // set by the application.
                    b.HasKey("ProdutoId", "IdentificadorId");

                    b.ToTable("fmr05_precopersonalizado", "fmr");
                });

            // Communication protocols that monitors point at through ProtocoloId.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
                {
                    // smallint keeps the key at most 32767.
                    b.Property<short>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("smallint")
                        .HasColumnName("fmr01_id");

                    // Identity seeded at 1 with step 1.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<short>("Id"), 1L, 1);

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

            // Repeated Entity calls with the same name add to the entity type declared above
            // rather than creating a new one. This second pass declares the relationships once all
            // entity types exist.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    // Deleting a monitor deletes its fuelling records. IsRequired makes MonitorId
                    // a non-nullable foreign key, so every record needs an existing monitor.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Abastecimentos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            // Second pass for nozzles, adding only their link to the owning monitor.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
                    // Deleting a monitor deletes its nozzles. MonitorId is both part of the nozzle
                    // key and the foreign key, so a nozzle cannot move to another monitor without
                    // changing its key.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Bicos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            // The monitor's own dependency, on its protocol.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    // Cascade here chains with the two above: deleting a protocol deletes its
                    // monitors, and with them their nozzles and fuelling records.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Protocolo", "Protocolo")
                        .WithMany("Monitores")
                        .HasForeignKey("ProtocoloId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Protocolo");
                });

            // Declares the collection side of the two monitor relationships above, so
            // Abastecimentos and Bicos are the inverses of each Monitor navigation.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    b.Navigation("Abastecimentos");

                    b.Navigation("Bicos");
                });

            // Monitores is the inverse of the Protocolo navigation on MonitorCombustivel.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
                {
                    b.Navigation("Monitores");
                });
#pragma warning restore 612, 618
        }
    }
}
