/*
 * Schema migration for Entity Framework Core on SQL Server: Up renames one column of table
 * fmr04_bicos in schema fmr and adds a non-nullable int column beside it, and Down undoes both
 * steps in reverse order. BuildTargetModel does not touch the database; it builds in memory the
 * full model as it stands once Up has run, with every entity's columns, SQL types, keys, indexes
 * and relationships. The DbContext attribute ties the migration to ModelDb, and the Migration
 * attribute gives the identifier EF uses to order migrations and to record this one as applied in
 * its history table. The two columns changed by Up appear in the target model only in the Bico
 * block, as EscalaQuantidade and EscalaValorUnitario.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ModelDb))]
    [Migration("20250528223927_011")]
    public class RenameCasasDecimaisAddEscalaQuantidade : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A rename keeps every row's stored value, so no copy step is needed: a row holding 2
            // in fmr04_casasdecimais holds 2 in fmr04_escalavalorunitario afterwards. Any SQL that
            // still names the old column fails once Up has run.
            migrationBuilder.RenameColumn(
                name: "fmr04_casasdecimais",
                schema: "fmr",
                table: "fmr04_bicos",
                newName: "fmr04_escalavalorunitario");

            // The column is NOT NULL, so SQL Server needs a value for rows already in the table,
            // and defaultValue 0 fills each existing fmr04_bicos row with 0. The target model
            // below declares no default for EscalaQuantidade, so rows inserted later take the
            // entity's value, which for an unset int is also 0.
            migrationBuilder.AddColumn<int>(
                name: "fmr04_escalaquantidade",
                schema: "fmr",
                table: "fmr04_bicos",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down runs the steps of Up in reverse order. Dropping the column discards whatever
            // was stored in it, and running Up again recreates it with 0 in every row rather than
            // restoring the earlier values.
            migrationBuilder.DropColumn(
                name: "fmr04_escalaquantidade",
                schema: "fmr",
                table: "fmr04_bicos");

            // Renaming back restores the earlier column name without touching the values, so data
            // written under fmr04_escalavalorunitario survives a round trip through Down and Up.
            migrationBuilder.RenameColumn(
                name: "fmr04_escalavalorunitario",
                schema: "fmr",
                table: "fmr04_bicos",
                newName: "fmr04_casasdecimais");
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // The target model names every entity by a string rather than a CLR type, so it does
            // not depend on the current entity classes. HasDefaultSchema makes fmr the schema for
            // any table given none, though each ToTable call below also passes fmr.
            // MaxIdentifierLength 128 is the SQL Server limit on identifier length, which EF keeps
            // to when it forms key and index names.
            modelBuilder
                .HasDefaultSchema("fmr")
                .HasAnnotation("ProductVersion", "9.0.5")
                .HasAnnotation("Relational:MaxIdentifierLength", 128);

            // Sets IDENTITY as the model-wide SQL Server strategy for generated numeric keys; the
            // UseIdentityColumn calls inside the entity blocks mark the key columns that actually
            // get it.
            SqlServerModelBuilderExtensions.UseIdentityColumns(modelBuilder);

            // Abastecimento maps to fmr03_abastecimentos with a bigint IDENTITY key and a required
            // link to MonitorCombustivel through MonitorId, whose relationship is declared in the
            // block further down.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    // ValueGeneratedOnAdd means EF leaves Id out of the INSERT and reads back the
                    // value the database assigns; bigint lets the key grow past the int limit of
                    // 2,147,483,647.
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("fmr03_id");

                    // With the SQL Server defaults of seed 1 and increment 1, the first row
                    // inserted gets Id 1 and the next gets 2; the application never supplies this
                    // value.
                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // IsUnicode(false) with HasMaxLength(3) gives varchar(3), so SQL Server
                    // rejects a four-character code on insert. No foreign key is declared on
                    // BicoCodigo, so the database does not check it against the codes in
                    // fmr04_bicos.
                    b.Property<string>("BicoCodigo")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr03_bicocodigo");

                    // datetime2 stores the date and time without any time zone or DateTimeKind, so
                    // whether a value is local or UTC depends on the code that writes it.
                    b.Property<DateTime>("DataMovimento")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr03_datamovimento");

                    // decimal(18,3) holds 18 digits with 3 after the point, so the largest
                    // magnitude is 999,999,999,999,999.999; most decimal columns in this model
                    // share that shape.
                    b.Property<decimal>("EncerranteFinal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_encerrantefinal");

                    // Property EncerranteInicial maps to column fmr03_encerranteincial, and raw
                    // SQL must use that column spelling rather than one built from the property
                    // name.
                    b.Property<decimal>("EncerranteInicial")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_encerranteincial");

                    // IdentFid1 is required and IdentFid2 is nullable, so every row carries at
                    // least the first value; both are varchar(20), the same length as the
                    // CartaoIdentFid key, though no relationship links them.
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

                    // The foreign key column takes the name fmr02_id from the key column of
                    // fmr02_monitorescombustivel instead of an fmr03 prefix; Bico and Tanque store
                    // their MonitorId under the same column name.
                    b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    b.Property<decimal>("Quantidade")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_quantidade");

                    // StrFull is required and capped at 200 characters; the same required
                    // varchar(200) StrFull column appears on AbastecimentoIgnorado, Descarga and
                    // Medicao.
                    b.Property<string>("StrFull")
                        .IsRequired()
                        .HasMaxLength(200)
                        .IsUnicode(false)
                        .HasColumnType("varchar(200)")
                        .HasColumnName("fmr03_strfull");

                    // Neither TipoUso nor VinculoInfo is marked IsRequired, so both columns accept
                    // NULL.
                    b.Property<string>("TipoUso")
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr03_tipouso");

                    // ValorTotal is the only decimal in this entity with scale 2, so a value such
                    // as 10.125 cannot keep its third fractional digit here, while the unit-value
                    // columns beside it keep three.
                    b.Property<decimal>("ValorTotal")
                        .HasPrecision(18, 2)
                        .HasColumnType("decimal(18,2)")
                        .HasColumnName("fmr03_valortotal");

                    // ValorUnitarioOriginal and the next property are two separate columns of
                    // equal precision, so each row keeps both values side by side.
                    b.Property<decimal>("ValorUnitarioOriginal")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_valorunitariooriginal");

                    // Property ValorUntiario maps to column fmr03_valorunitario; queries and the
                    // database see only the column name.
                    b.Property<decimal>("ValorUntiario")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr03_valorunitario");

                    b.Property<string>("VinculoInfo")
                        .HasMaxLength(60)
                        .IsUnicode(false)
                        .HasColumnType("varchar(60)")
                        .HasColumnName("fmr03_vinculoinfo");

                    // Single-column primary key on the IDENTITY Id.
                    b.HasKey("Id");

                    // The index on fmr02_id lets lookups and cascade deletes by monitor find their
                    // rows without scanning fmr03_abastecimentos.
                    b.HasIndex("MonitorId");

                    b.ToTable("fmr03_abastecimentos", "fmr");
                });

            // AbastecimentoIgnorado has no foreign key and no index beyond its key, so each row
            // stands alone with its required Motivo and StrFull texts, and deleting a monitor
            // leaves these rows in place.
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

            // Agendamento keeps a MonitorId in fmr06_monitorid, but the model declares no
            // relationship or index for it, so no foreign key checks the value and the cascade
            // deletes set up below never reach these rows.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Agendamento", b =>
                {
                    // An int IDENTITY key, so this table can issue at most 2,147,483,647 positive
                    // ids.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("int")
                        .HasColumnName("fmr06_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<int>("Id"));

                    // No IsUnicode(false) is set, so Comando becomes nvarchar(200) and stores
                    // Unicode text, unlike most text columns in this model.
                    b.Property<string>("Comando")
                        .IsRequired()
                        .HasMaxLength(200)
                        .HasColumnType("nvarchar(200)")
                        .HasColumnName("fmr06_comando");

                    // DataExecucao is DateTime? and so nullable, while DataSolicitacao is a
                    // required DateTime; a row can hold a request time with no execution time yet.
                    b.Property<DateTime?>("DataExecucao")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr06_dataexecucao");

                    b.Property<DateTime>("DataSolicitacao")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr06_datasolicitacao");

                    // MonitorComando has a length cap but no IsRequired, so it is a nullable
                    // nvarchar(400).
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

                    // The explicit column type makes Resposta a nullable varchar(max) with no
                    // declared length cap, even though IsUnicode(false) is not called on it.
                    b.Property<string>("Resposta")
                        .HasColumnType("varchar(max)")
                        .HasColumnName("fmr06_resposta");

                    // The model puts no default or range on Status or Tentativas, so the columns
                    // accept any int value.
                    b.Property<int>("Status")
                        .HasColumnType("int")
                        .HasColumnName("fmr06_status");

                    b.Property<int>("Tentativas")
                        .HasColumnType("int")
                        .HasColumnName("fmr06_tentativas");

                    // Valor is a non-nullable decimal(18,3), so every row stores a number here, 0
                    // if none is set.
                    b.Property<decimal>("Valor")
                        .HasPrecision(18, 3)
                        .HasColumnType("decimal(18,3)")
                        .HasColumnName("fmr06_valor");

                    b.HasKey("Id");

                    b.ToTable("fmr06_agendamentos", "fmr");
                });

            // Bico maps to fmr04_bicos, the table Up changes. Its key is the pair (Id, MonitorId)
            // and Id has no value generation, so the code adding a Bico supplies Id itself; Id 1
            // may appear under two different monitors as long as each pair is unique.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
                    b.Property<int>("Id")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_id");

                    // MonitorId is both the second key column and the foreign key to
                    // MonitorCombustivel, stored as fmr02_id.
                    b.Property<Guid>("MonitorId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

                    // Property CodigoMonitor maps to fmr04_codigo, a required varchar(3); Tanque
                    // maps its CodigoMonitor to fmr08_codigo in the same form.
                    b.Property<string>("CodigoMonitor")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr04_codigo");

                    // Desativado is a non-nullable bit with no database default here, unlike the
                    // Desativado of MonitorCombustivel, which defaults to false.
                    b.Property<bool>("Desativado")
                        .HasColumnType("bit")
                        .HasColumnName("fmr04_desativado");

                    b.Property<string>("Descricao")
                        .IsRequired()
                        .HasMaxLength(120)
                        .IsUnicode(false)
                        .HasColumnType("varchar(120)")
                        .HasColumnName("fmr04_descricao");

                    // EscalaQuantidade is the column Up adds, here a required int with no
                    // HasDefaultValue, so the 0 from AddColumn filled only the rows that existed
                    // when the migration ran.
                    b.Property<int>("EscalaQuantidade")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_escalaquantidade");

                    // EscalaValorUnitario maps to the renamed fmr04_escalavalorunitario;
                    // RenameColumn changes only the name, so the column kept the int type it
                    // already had.
                    b.Property<int>("EscalaValorUnitario")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_escalavalorunitario");

                    b.Property<string>("Numero")
                        .IsRequired()
                        .HasMaxLength(3)
                        .IsUnicode(false)
                        .HasColumnType("varchar(3)")
                        .HasColumnName("fmr04_numero");

                    // PPAtivacao and PPTimeOut are nullable datetime2 while PPAtivo is a
                    // non-nullable bit, so a row can carry the flag with either time left empty.
                    b.Property<DateTime?>("PPAtivacao")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr04_ppativacao");

                    b.Property<bool>("PPAtivo")
                        .HasColumnType("bit")
                        .HasColumnName("fmr04_ppativo");

                    b.Property<DateTime?>("PPTimeOut")
                        .HasColumnType("datetime2")
                        .HasColumnName("fmr04_pptimeout");

                    // ProdutoId is a plain int with no relationship in this model, so the database
                    // does not check it against fmr05_precopersonalizado, whose key also starts
                    // with a product id.
                    b.Property<int>("ProdutoId")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_produtoid");

                    b.Property<int>("Status")
                        .HasColumnType("int")
                        .HasColumnName("fmr04_status");

                    // The totals use scale 3 here, while fmr03_valortotal on Abastecimento uses
                    // scale 2.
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

                    // ValorLitro_Nivel0, ValorLitro_Nivel1 and ValorLitro_Nivel2 are three fixed
                    // columns, so the number of levels per row is set by the schema, and one more
                    // level would need another column and another migration.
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

                    // The composite key orders its index by Id first, so it cannot serve a search
                    // by MonitorId alone; the separate MonitorId index below covers that case.
                    b.HasKey("Id", "MonitorId");

                    b.HasIndex("MonitorId");

                    b.ToTable("fmr04_bicos", "fmr");
                });

            // CartaoIdentFid is keyed by a string of up to 20 characters with no value generation,
            // so the code that inserts a row chooses its Id.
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

                    // Nivel and Permissao are required nvarchar(max) strings with no length cap;
                    // PrecoPersonalizado also has a Nivel, but stores it as int.
                    b.Property<string>("Nivel")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_nivel");

                    b.Property<string>("Permissao")
                        .IsRequired()
                        .HasColumnType("nvarchar(max)")
                        .HasColumnName("fmr07_permissao");

                    // PosicaoMemoria maps to a column with the rel04 prefix rather than fmr07, so
                    // SQL against fmr07_cartoesidentfid must use rel04_posicaomemoria.
                    b.Property<string>("PosicaoMemoria")
                        .HasMaxLength(20)
                        .HasColumnType("nvarchar(20)")
                        .HasColumnName("rel04_posicaomemoria");

                    // A non-nullable int, so every row holds a count, 0 when none is set.
                    b.Property<int>("QtdeAbastecimentoAberto")
                        .HasColumnType("int")
                        .HasColumnName("fmr07_qtdeabastecimentoaberto");

                    b.HasKey("Id");

                    b.ToTable("fmr07_cartoesidentfid", "fmr");
                });

            // Each Descarga belongs to one Tanque through TanqueId and holds paired initial and
            // final readings, all of them decimal(18,3).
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

                    // DataSync is the only nullable date in this entity; DataFinal, DataInicial
                    // and DataMovimento are required.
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

                    // The foreign key column is fmr08_id, named after the key column of
                    // fmr08_tanques.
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

                    // The TanqueId index lets per-tank queries and the cascade delete from Tanque
                    // find rows without scanning fmr09_descargas.
                    b.HasIndex("TanqueId");

                    b.ToTable("fmr09_descargas", "fmr");
                });

            // InformacaoDoSistema is keyed by a Guid with no value generation, so the inserting
            // code chooses its Id; every other column, AtivacaoId included, is nullable.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.InformacaoDoSistema", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("sis00_id");

                    b.Property<Guid?>("AtivacaoId")
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("sis00_ativacaoid");

                    // A varchar(14) with no IsRequired, so it is nullable, and SQL Server rejects
                    // a value longer than 14 characters on insert.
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

            // LogEvento maps to log01_eventos in schema fmr with a bigint IDENTITY key and no
            // relationships, so rows stay in place when any other entity is deleted.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.LogEvento", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("bigint")
                        .HasColumnName("log01_id");

                    SqlServerPropertyBuilderExtensions.UseIdentityColumn(b.Property<long>("Id"));

                    // Chamada, Excecao and Mensagem are varchar(max) with no length cap; only
                    // Mensagem is required.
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

                    // Nivel and Sessao are required varchar(50) values, while Origem below is an
                    // optional varchar(250).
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

            // Medicao maps to fmr10_medicoes, each row tied to one Tanque through TanqueId with a
            // cascade delete declared further down.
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

                    // PrimeiraLeitura has a database default of false: when the entity holds
                    // false, the CLR default, EF omits the column from the INSERT and the default
                    // applies, so the stored value is false either way.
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

                    // The same fmr08_id column name as on Descarga, so both tables reference
                    // fmr08_tanques by its key column name.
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

            // MonitorCombustivel has a Guid key marked ValueGeneratedOnAdd with no database
            // default, so EF Core creates the Guid on the client when the entity is added; its
            // four bool settings each default to false in the database.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("uniqueidentifier")
                        .HasColumnName("fmr02_id");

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

                    // Codigo is capped at two characters, Descricao at 25 and Endereco at 35, all
                    // as required varchar.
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

                    // ProtocoloId is smallint to match the smallint IDENTITY key of Protocolo, so
                    // it ranges up to 32,767, and its column is named fmr01_id after that key.
                    b.Property<short>("ProtocoloId")
                        .HasColumnType("smallint")
                        .HasColumnName("fmr01_id");

                    // Tipo is nvarchar(3) here while Protocolo's Tipo is varchar(3); no
                    // relationship ties the two columns.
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

            // PrecoPersonalizado has a composite key (ProdutoId, IdentificadorId) with neither
            // part generated; a second row for product 5 and the same IdentificadorId fails with a
            // primary key violation.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.PrecoPersonalizado", b =>
                {
                    b.Property<int>("ProdutoId")
                        .HasColumnType("int")
                        .HasColumnName("fmr05_produtoid");

                    // IdentificadorId is a key part, so it is non-nullable in the database even
                    // without IsRequired, and it is capped at 20 characters.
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

                    b.HasKey("ProdutoId", "IdentificadorId");

                    b.ToTable("fmr05_precopersonalizado", "fmr");
                });

            // Protocolo has a smallint IDENTITY key, which allows at most 32,767 positive ids.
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

            // Tanque is keyed by a Guid with no value generation, so the inserting code supplies
            // Id, and each tank belongs to one MonitorCombustivel through MonitorId.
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

                    // Estoque is the only nullable decimal in the model, so a tank row can hold no
                    // stock value at all rather than zero.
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

            // These later blocks add relationships to entities already configured above; EF merges
            // repeated Entity calls with the same name into one entity type.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Abastecimento", b =>
                {
                    // IsRequired makes fmr02_id a non-nullable foreign key, so every Abastecimento
                    // needs an existing monitor, and Cascade deletes a monitor's
                    // fmr03_abastecimentos rows when that monitor row is deleted.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Abastecimentos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Bico", b =>
                {
                    // Deleting a monitor also deletes its fmr04_bicos rows, and MonitorId here is
                    // part of the Bico key as well as the foreign key.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Bicos")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Descarga", b =>
                {
                    // Deleting a Tanque deletes its fmr09_descargas rows through this required
                    // foreign key.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Tanque", "Tanque")
                        .WithMany("Descargas")
                        .HasForeignKey("TanqueId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Tanque");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Medicao", b =>
                {
                    // Deleting a Tanque likewise deletes its fmr10_medicoes rows.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Tanque", "Tanque")
                        .WithMany("Medicoes")
                        .HasForeignKey("TanqueId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Tanque");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    // This is the head of the longest cascade chain: deleting one Protocolo
                    // deletes its monitors, each monitor takes its abastecimentos, bicos and
                    // tanques, and each tank takes its descargas and medicoes.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.Protocolo", "Protocolo")
                        .WithMany("Monitores")
                        .HasForeignKey("ProtocoloId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Protocolo");
                });

            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
                {
                    // The Tanque to MonitorCombustivel link is the middle step of that chain,
                    // joining monitor deletes to the Descarga and Medicao cascades.
                    b.HasOne("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", "Monitor")
                        .WithMany("Tanques")
                        .HasForeignKey("MonitorId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Monitor");
                });

            // These blocks declare the collection side of each relationship; the names
            // Abastecimentos, Bicos and Tanques match the WithMany names above, which pair them
            // with the Monitor reference on each dependent.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.MonitorCombustivel", b =>
                {
                    b.Navigation("Abastecimentos");

                    b.Navigation("Bicos");

                    b.Navigation("Tanques");
                });

            // Monitores pairs with the Protocolo reference declared on MonitorCombustivel.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Protocolo", b =>
                {
                    b.Navigation("Monitores");
                });

            // Descargas and Medicoes pair with the Tanque reference on Descarga and Medicao.
            modelBuilder.Entity("Evnobex.FuelMonitor.BaseModels.Tanque", b =>
                {
                    b.Navigation("Descargas");

                    b.Navigation("Medicoes");
                });
        }
    }
}
