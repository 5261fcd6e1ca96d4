/*
 * Changes the SQL Server tables in the fmr schema through Entity Framework Core migrations. Up
 * drops the two fmr06 bico columns from fmr06_agendamentos and adds a nullable parameter column
 * there. It also converts fmr05_valor from float to decimal(18,3) and adds a non-null
 * fmr05_tipovalor column. Down reverses each of those steps. BuildTargetModel describes the whole
 * entity model as it stands after Up: every table, key, column type and cascade relationship. Its
 * Agendamento and PrecoPersonalizado entries must match the columns Up creates.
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
    /// Ties this migration to the ModelDb context. The id string in the Migration attribute is what
    /// gets recorded in the migrations history table, and migrations run in the sort order of their
    /// ids, so changing it makes the database look as though this step never ran.
    /// </summary>
    [DbContext(typeof(ModelDb))]
    [Migration("20230602132232_003")]
    public class AddParametroAndAlterPrecoValor : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping a column deletes its stored values. Down re-creates both bico columns but
            // cannot bring back what they held, so after a round trip they are null on every
            // existing row.
            migrationBuilder.DropColumn(
                name: "fmr06_bicocodigo",
                schema: "fmr",
                table: "fmr06_agendamentos");

            // This column is independent of fmr06_bicocodigo, so the two drops can run in either
            // order. Neither column appears in the Agendamento entity of the target model below.
            migrationBuilder.DropColumn(
                name: "fmr06_bicoid",
                schema: "fmr",
                table: "fmr06_agendamentos");

            // Nullable and non-Unicode, so existing agendamento rows simply get null and no
            // default is needed. The type and length match the Parametro property in
            // BuildTargetModel: varchar, 200 characters.
            migrationBuilder.AddColumn<string>(
                name: "fmr06_parametro",
                schema: "fmr",
                table: "fmr06_agendamentos",
                type: "varchar(200)",
                unicode: false,
                maxLength: 200,
                nullable: true);

            // SQL Server converts existing float values to decimal(18,3) in place. That keeps
            // three decimal places and allows at most 15 digits before the point; for example,
            // 5.4321 is stored with scale 3 as about 5.432. A stored value with more integer
            // digits than that fails the conversion, and then the migration fails. The old
            // precision and scale arguments describe the previous column so the change can be
            // reversed.
            migrationBuilder.AlterColumn<decimal>(
                name: "fmr05_valor",
                schema: "fmr",
                table: "fmr05_precopersonalizado",
                type: "decimal(18,3)",
                precision: 18,
                scale: 3,
                nullable: false,
                oldClrType: typeof(double),
                oldType: "float(18)",
                oldPrecision: 18,
                oldScale: 3);

            // Adding a NOT NULL column to a table that may already have rows needs a value for
            // those rows. The default of 0 fills them, so every existing custom price starts with
            // TipoValor 0.
            migrationBuilder.AddColumn<int>(
                name: "fmr05_tipovalor",
                schema: "fmr",
                table: "fmr05_precopersonalizado",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        /// <summary>
        /// Undoes Up. It drops the two added columns first, then re-adds the removed bico columns
        /// and converts the value column back to float.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Removes the column added in Up together with any parameters stored in it.
            migrationBuilder.DropColumn(
                name: "fmr06_parametro",
                schema: "fmr",
                table: "fmr06_agendamentos");

            // Any TipoValor other than the default 0 is lost here.
            migrationBuilder.DropColumn(
                name: "fmr05_tipovalor",
                schema: "fmr",
                table: "fmr05_precopersonalizado");

            // Re-created as nvarchar(3), a Unicode type, and nullable, so rows that exist when
            // Down runs can hold it empty.
            migrationBuilder.AddColumn<string>(
                name: "fmr06_bicocodigo",
                schema: "fmr",
                table: "fmr06_agendamentos",
                type: "nvarchar(3)",
                maxLength: 3,
                nullable: true);

            // Nullable for the same reason: rows already in the table have no value to put back.
            migrationBuilder.AddColumn<int>(
                name: "fmr06_bicoid",
                schema: "fmr",
                table: "fmr06_agendamentos",
                type: "int",
                nullable: true);

            // Converting decimal(18,3) back to float(18) gives a single-precision value, because
            // SQL Server stores float(n) with n from 1 to 24 as real. Values with more than about
            // seven significant digits may come back rounded.
            migrationBuilder.AlterColumn<double>(
                name: "fmr05_valor",
                schema: "fmr",
                table: "fmr05_precopersonalizado",
                type: "float(18)",
                precision: 18,
                scale: 3,
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "decimal(18,3)",
                oldPrecision: 18,
                oldScale: 3);
        }

        /// <summary>
        /// Builds the full model that this migration targets, so migration tooling can know the
        /// model state after Up. Every entity is configured by its type name as a string rather
        /// than a CLR type. Keys and relationships are declared in separate Entity calls further
        /// down.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Tables without an explicit schema go to fmr. 128 is the SQL Server identifier length
            // limit.
            modelBuilder
                .HasDefaultSchema("fmr")
                .HasAnnotation("ProductVersion", "7.0.5")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Key columns that use identity get seed 1 and increment 1, so the first row inserted
            // receives 1, the next 2, and so on.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder, 1L, 1);

            // Fuelling records, one row per Abastecimento, each belonging to a MonitorCombustivel
            // through MonitorId.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    // A bigint identity key filled in by the database on insert, which leaves room
                    // for a high row count.
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr03_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

                    // Required and limited to 3 non-Unicode characters, the same length as the
                    // bico code column fmr04_codigo.
                    b.Property<string>("BicoCodigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr03_bicocodigo");

                    b.Property<DateTime>("DataMovimento")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr03_datamovimento");

                    // The two encerrante values and Quantidade share decimal(18,3), three decimal
                    // places.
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

                    b.Property<string>("IdentFid2")
                        .HasMaxLength(20)
                        .IsUnicode(false)
                        .HasColumnType("varchar(20)")
                        .HasColumnName("fmr03_identfid2");

                    // Maps to the column fmr02_id, the same column name as the monitor's primary
                    // key. It is the foreign key used by the relationship configured near the end
                    // of this method.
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

                    // Unlike the unit-value columns, ValorTotal has scale 2. For example, 12.3456
                    // would be stored as 12.35.
                    b.Property<decimal>("ValorTotal")
                        .HasPrecision(18, 2)
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("fmr03_valortotal");

                    b.Property<decimal>("ValorUnitarioOriginal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_valorunitariooriginal");

                    // The property name stays ValorUntiario while its column is
                    // fmr03_valorunitario; queries must use the property name as written.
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

                    // An index on MonitorId supports looking up the fuellings of one monitor and
                    // the cascade delete from the monitor.
                    b.HasIndex("MonitorId");

                    b.ToTable("fmr03_abastecimentos", "fmr");
                });

            // Scheduled command rows. After this migration they have Parametro and no longer have
            // the two bico columns.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Agendamento", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("fmr06_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"), 1L, 1);

                    // Required nvarchar(200): Unicode, unlike most text columns in this model.
                    b.Property<string>("Comando")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)")
                        .HasColumnName("fmr06_comando");

                    // Nullable. A row without a DataExecucao value has no recorded execution time.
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

                    // A plain Guid column. No relationship is configured for it anywhere in this
                    // model, so the database enforces no foreign key to the monitors table.
                    b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr06_monitorid");

                    // This entry matches the column that Up adds, so the model and the database
                    // agree after Up runs.
                    b.Property<string>("Parametro")
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr06_parametro");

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

                    // No HasPrecision call, but the column type still fixes two decimal places.
                    b.Property<decimal>("Valor")
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("fmr06_valor");

                    b.HasKey("Id");

                    b.ToTable("fmr06_agendamentos", "fmr");
                });

            // Bico rows belong to a monitor. Their key is composite, so they are identified per
            // monitor.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
                    // No ValueGeneratedOnAdd or identity here, so the caller must supply Id. The
                    // same Id may repeat under different monitors because the key also includes
                    // MonitorId.
                    b.Property<int>("Id")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_id");

                    b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    // Holds a count of decimal places as an int, next to the decimal(18,3) total
                    // and value columns below.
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

                    // The two PP date columns are nullable, while PPAtivo is a non-null bit.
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

                    // Three per-litre value columns, for levels 0 to 2, all with scale 3.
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

                    // The composite key (Id, MonitorId) makes a pair unique rather than Id alone.
                    // MonitorId is also indexed by itself, because the key's index leads with Id.
                    b.HasKey("Id", "MonitorId");

                    b.HasIndex("MonitorId");

                    b.ToTable("fmr04_bicos", "fmr");
                });

            // Card records keyed by a string. The key is not generated, so each insert must set
            // it.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.CartaoIdentFid", b =>
                {
                    // nvarchar(20), the same type and length as the IdentificadorId column of
                    // fmr05_precopersonalizado. No relationship between the two is configured.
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

                    // Both Nivel and Permissao are required nvarchar(max), with no length limit.
                    b.Property<string>("Nivel")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_nivel");

                    b.Property<string>("Permissao")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_permissao");

                    // Mapped to the column rel04_posicaomemoria, whose prefix differs from the
                    // other fmr07 columns. Mappings and SQL must use that exact name.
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

            // A system information table with a sis00 prefix, placed in the fmr schema by the
            // ToTable call.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.InformacaoDoSistema", b =>
                {
                    // Not marked as generated on add, so callers provide the Guid key.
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

            // Event log rows with a bigint identity key; most text columns are non-Unicode.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.LogEvento", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log01_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"), 1L, 1);

                    // Chamada, Excecao and Mensagem are varchar(max); only Mensagem is required.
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

            // Monitor rows. Each references one Protocolo and is the parent of its Abastecimento
            // and Bico rows.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    // Marked as generated on add, so a Guid key is supplied on insert when the
                    // entity leaves it unset.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    // Each flag with HasDefaultValue(false) gets a database default. Rows inserted
                    // without the column, including by other SQL, store false.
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

                    // Maps to column fmr01_id, the Protocolo key column name. smallint matches the
                    // protocol key type.
                    b.Property<short>("ProtocoloId")
                        .HasColumnType("smallint")
                        .HasColumnName("fmr01_id");

                    b.Property<string>("TipoComunicacao")
                        .IsRequired()
                        .HasMaxLength(6)
                        .IsUnicode(false)
                        .HasColumnType("varchar(6)")
                        .HasColumnName("fmr02_tipocomunicacao");

                    b.HasKey("Id");

                    // Indexes the foreign key used by the required relationship to Protocolo.
                    b.HasIndex("ProtocoloId");

                    b.ToTable("fmr02_monitorescombustivel", "fmr");
                });

            // Custom prices, one row per product and identifier pair.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.PrecoPersonalizado", b =>
                {
                    b.Property<int>("ProdutoId")
                        .HasColumnType("int")
                        .HasColumnName("fmr05_produtoid");

                    // Part of the composite key together with ProdutoId. A second price for the
                    // same pair is rejected as a duplicate key.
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

                    // Matches the non-null int column that Up adds with default 0.
                    b.Property<int>("TipoValor")
                        .HasColumnType("int")
                        .HasColumnName("fmr05_tipovalor");

                    // Matches the decimal(18,3) type that Up converts the column to.
                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr05_valor");

                    b.HasKey("ProdutoId", "IdentificadorId");

                    b.ToTable("fmr05_precopersonalizado", "fmr");
                });

            // Protocol rows, the top of the cascade chain.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
                {
                    b.Property<short>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("smallint")
                        .HasColumnName("fmr01_id");

                    // A smallint identity starting at 1, so at most 32767 ids can be generated
                    // before the type overflows.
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

            // Relationships are declared after all entity shapes. Each Abastecimento requires its
            // monitor.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    // Cascade: deleting a monitor deletes its fuelling rows.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Abastecimentos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
                    // Same cascade for Bico: a monitor's deletion removes its bicos. MonitorId is
                    // also part of the Bico key.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Bicos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    // Deleting a protocol cascades to its monitors, and from there to their bicos
                    // and fuelling rows. One protocol delete can therefore remove many rows in
                    // three tables.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Protocolo", "Protocolo")
                        .WithMany("Monitores")
                        .HasForeignKey("ProtocoloId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Protocolo");
                });

            // Declares the collection navigations on the monitor side of the two relationships
            // above.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    b.Navigation("Abastecimentos");

                    b.Navigation("Bicos");
                });

            // The Protocolo-side collection of monitors, the inverse of the Protocolo navigation
            // configured on MonitorCombustivel.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
                {
                    b.Navigation("Monitores");
                });
        }
    }
}
