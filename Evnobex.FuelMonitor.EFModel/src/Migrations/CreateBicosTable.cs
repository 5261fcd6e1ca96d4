/*
 * Creates the SQL Server "fmr" schema and eight tables in it, with their keys, foreign keys and
 * indexes, when Entity Framework Core applies this migration to the database behind ModelDb. Up
 * runs its builder calls in order. The schema comes first, then the tables with no foreign keys,
 * then "fmr02_monitorescombustivel", which depends on "fmr01_protocolosmonitorcombustivel", then
 * the two tables that depend on "fmr02_monitorescombustivel", and last the three indexes on
 * foreign-key columns. The order matters because each foreign key and index names a table that
 * must already exist when its statement runs.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ModelDb))]
    [Migration("20230116081924_000")]
    public partial class CreateBicosTable : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every CreateTable and CreateIndex below passes schema "fmr", so the schema has to
            // exist before any of them runs.
            migrationBuilder.EnsureSchema(
                name: "fmr");

            // The key is a smallint identity, so it is generated in the range 1 to 32767. Its two
            // text columns are non-Unicode varchar because unicode is false.
            // "fmr02_monitorescombustivel" later points at this key, which is why this table is
            // created before that one.
            migrationBuilder.CreateTable(
                name: "fmr01_protocolosmonitorcombustivel",
                schema: "fmr",
                columns: table => new
                {
                    fmr01id = table.Column<short>(name: "fmr01_id", type: "smallint", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    fmr01nome = table.Column<string>(name: "fmr01_nome", type: "varchar(25)", unicode: false, maxLength: 25, nullable: false),
                    fmr01tipo = table.Column<string>(name: "fmr01_tipo", type: "varchar(3)", unicode: false, maxLength: 3, nullable: false)
                },
                constraints: table =>
                {
                    // The generated fmr01_id is the sole key, and it is the value that rows in
                    // "fmr02_monitorescombustivel" store in their own fmr01_id column.
                    table.PrimaryKey("PK_fmr01_protocolosmonitorcombustivel", x => x.fmr01id);
                });

            // Has no identity column and no foreign key, so both key values come from the
            // inserting code. fmr05_produtoid is not tied to any other table by a constraint. The
            // value column is floating point, so it holds approximate values, unlike the exact
            // decimal columns used for money and quantity in the other tables.
            migrationBuilder.CreateTable(
                name: "fmr05_precopersonalizado",
                schema: "fmr",
                columns: table => new
                {
                    fmr05produtoid = table.Column<int>(name: "fmr05_produtoid", type: "int", nullable: false),
                    fmr05identificadorid = table.Column<string>(name: "fmr05_identificadorid", type: "nvarchar(20)", maxLength: 20, nullable: false),
                    fmr05casasdecimais = table.Column<int>(name: "fmr05_casasdecimais", type: "int", nullable: false),
                    fmr05nivel = table.Column<int>(name: "fmr05_nivel", type: "int", nullable: false),
                    fmr05valor = table.Column<double>(name: "fmr05_valor", type: "float(18)", precision: 18, scale: 3, nullable: false)
                },
                constraints: table =>
                {
                    // Composite key: a fmr05_produtoid value may repeat as long as each repeat has
                    // a different fmr05_identificadorid. Inserting the same pair twice fails.
                    table.PrimaryKey("PK_fmr05_precopersonalizado", x => new { x.fmr05produtoid, x.fmr05identificadorid });
                });

            // fmr06_bicoid, fmr06_bicocodigo and fmr06_monitorid carry no foreign-key constraint,
            // so the database accepts values that match no row in "fmr04_bicos" or
            // "fmr02_monitorescombustivel". Only monitorid, comando, the request date, status,
            // tentativas and valor are required. Execution date, monitor command and response may
            // stay null.
            migrationBuilder.CreateTable(
                name: "fmr06_agendamentos",
                schema: "fmr",
                columns: table => new
                {
                    fmr06id = table.Column<int>(name: "fmr06_id", type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    fmr06bicocodigo = table.Column<string>(name: "fmr06_bicocodigo", type: "nvarchar(3)", maxLength: 3, nullable: true),
                    fmr06bicoid = table.Column<int>(name: "fmr06_bicoid", type: "int", nullable: true),
                    fmr06comando = table.Column<string>(name: "fmr06_comando", type: "nvarchar(200)", maxLength: 200, nullable: false),
                    fmr06dataexecucao = table.Column<DateTime>(name: "fmr06_dataexecucao", type: "datetime2", nullable: true),
                    fmr06datasolicitacao = table.Column<DateTime>(name: "fmr06_datasolicitacao", type: "datetime2", nullable: false),
                    fmr06monitorcomando = table.Column<string>(name: "fmr06_monitorcomando", type: "nvarchar(400)", maxLength: 400, nullable: true),
                    fmr06monitorid = table.Column<Guid>(name: "fmr06_monitorid", type: "uniqueidentifier", nullable: false),
                    fmr06resposta = table.Column<string>(name: "fmr06_resposta", type: "nvarchar(400)", maxLength: 400, nullable: true),
                    fmr06status = table.Column<int>(name: "fmr06_status", type: "int", nullable: false),
                    fmr06tentativas = table.Column<int>(name: "fmr06_tentativas", type: "int", nullable: false),
                    fmr06valor = table.Column<decimal>(name: "fmr06_valor", type: "decimal(18,2)", nullable: false)
                },
                constraints: table =>
                {
                    // The int identity with seed 1 and increment 1 numbers rows 1, 2, 3 and so on
                    // in insert order. That numbering is the only key; no other column is unique.
                    table.PrimaryKey("PK_fmr06_agendamentos", x => x.fmr06id);
                });

            // The id is a bigint identity, which leaves room for far more rows than an int key
            // would. Chamada, excecao and mensagem are varchar(max) and non-Unicode. Of these,
            // only mensagem is required, together with datahora, nivel and sessao.
            migrationBuilder.CreateTable(
                name: "log01_eventos",
                schema: "fmr",
                columns: table => new
                {
                    log01id = table.Column<long>(name: "log01_id", type: "bigint", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    log01chamada = table.Column<string>(name: "log01_chamada", type: "varchar(max)", unicode: false, nullable: true),
                    log01datahora = table.Column<DateTime>(name: "log01_datahora", type: "datetime2", nullable: false),
                    log01excecao = table.Column<string>(name: "log01_excecao", type: "varchar(max)", unicode: false, nullable: true),
                    log01mensagem = table.Column<string>(name: "log01_mensagem", type: "varchar(max)", unicode: false, nullable: false),
                    log01nivel = table.Column<string>(name: "log01_nivel", type: "varchar(50)", unicode: false, maxLength: 50, nullable: false),
                    log01origem = table.Column<string>(name: "log01_origem", type: "varchar(250)", unicode: false, maxLength: 250, nullable: true),
                    log01sessao = table.Column<string>(name: "log01_sessao", type: "varchar(50)", unicode: false, maxLength: 50, nullable: false)
                },
                constraints: table =>
                {
                    // The identity id is the sole key. No index is created on the date or session
                    // columns, so filtering on them scans the table.
                    table.PrimaryKey("PK_log01_eventos", x => x.log01id);
                });

            // The key is a uniqueidentifier without an identity or default, so each inserted row
            // must bring its own Guid. All three text columns are nullable.
            migrationBuilder.CreateTable(
                name: "sis00_informacoesdosistema",
                schema: "fmr",
                columns: table => new
                {
                    sis00id = table.Column<Guid>(name: "sis00_id", type: "uniqueidentifier", nullable: false),
                    sis00mqurl = table.Column<string>(name: "sis00_mqurl", type: "varchar(200)", unicode: false, maxLength: 200, nullable: true),
                    sis00versaodb = table.Column<string>(name: "sis00_versaodb", type: "varchar(20)", unicode: false, maxLength: 20, nullable: true),
                    sis00versaosistema = table.Column<string>(name: "sis00_versaosistema", type: "varchar(20)", unicode: false, maxLength: 20, nullable: true)
                },
                constraints: table =>
                {
                    // The primary key on sis00_id is the only constraint on this table. Two rows
                    // with different Guids can hold the same values in every other column.
                    table.PrimaryKey("PK_sis00_informacoesdosistema", x => x.sis00id);
                });

            // The key is a Guid supplied by the inserting code. The four bit columns declare
            // defaultValue false, so an INSERT that omits them stores 0 instead of failing on NOT
            // NULL. fmr01_id is a smallint to match the identity key it references.
            migrationBuilder.CreateTable(
                name: "fmr02_monitorescombustivel",
                schema: "fmr",
                columns: table => new
                {
                    fmr02id = table.Column<Guid>(name: "fmr02_id", type: "uniqueidentifier", nullable: false),
                    fmr02adotardatahorapc = table.Column<bool>(name: "fmr02_adotardatahorapc", type: "bit", nullable: false, defaultValue: false),
                    fmr02bufferativo = table.Column<bool>(name: "fmr02_bufferativo", type: "bit", nullable: false, defaultValue: false),
                    fmr02codigo = table.Column<string>(name: "fmr02_codigo", type: "varchar(2)", unicode: false, maxLength: 2, nullable: false),
                    fmr02desativado = table.Column<bool>(name: "fmr02_desativado", type: "bit", nullable: false, defaultValue: false),
                    fmr02descricao = table.Column<string>(name: "fmr02_descricao", type: "varchar(25)", unicode: false, maxLength: 25, nullable: false),
                    fmr02endereco = table.Column<string>(name: "fmr02_endereco", type: "varchar(35)", unicode: false, maxLength: 35, nullable: false),
                    fmr02permiteidentificadorsemfuncionario = table.Column<bool>(name: "fmr02_permiteidentificadorsemfuncionario", type: "bit", nullable: false, defaultValue: false),
                    fmr02porta = table.Column<int>(name: "fmr02_porta", type: "int", nullable: false),
                    fmr01id = table.Column<short>(name: "fmr01_id", type: "smallint", nullable: false),
                    cmb03tipocomunicacao = table.Column<string>(name: "cmb03_tipocomunicacao", type: "varchar(5)", unicode: false, maxLength: 5, nullable: false)
                },
                constraints: table =>
                {
                    // The Guid fmr02_id is the value that "fmr03_abastecimentos" and "fmr04_bicos"
                    // store in their own fmr02_id columns.
                    table.PrimaryKey("PK_fmr02_monitorescombustivel", x => x.fmr02id);
                    // Cascade delete: removing a row from "fmr01_protocolosmonitorcombustivel"
                    // removes every row here that references it. That delete then cascades into
                    // "fmr03_abastecimentos" and "fmr04_bicos" through their own cascading keys.
                    // Because the key is NOT NULL, each row here must reference an existing fmr01
                    // row.
                    table.ForeignKey(
                        name: "FK_fmr02_monitorescombustivel_fmr01_protocolosmonitorcombustivel_fmr01_id",
                        column: x => x.fmr01id,
                        principalSchema: "fmr",
                        principalTable: "fmr01_protocolosmonitorcombustivel",
                        principalColumn: "fmr01_id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Created after "fmr02_monitorescombustivel" because of the foreign key below.
            // Quantities and unit values are decimal(18,3), which allows 15 digits before the
            // point and 3 after, so 999999999999999.999 is the largest value. fmr03_valortotal is
            // decimal(18,2) and keeps only 2 fractional digits. fmr03_identfid2, fmr03_tipouso and
            // fmr03_vinculoinfo are the only nullable columns besides none of the money fields.
            migrationBuilder.CreateTable(
                name: "fmr03_abastecimentos",
                schema: "fmr",
                columns: table => new
                {
                    fmr03id = table.Column<long>(name: "fmr03_id", type: "bigint", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    fmr03bicocodigo = table.Column<string>(name: "fmr03_bicocodigo", type: "varchar(3)", unicode: false, maxLength: 3, nullable: false),
                    fmr03datamovimento = table.Column<DateTime>(name: "fmr03_datamovimento", type: "datetime2", nullable: false),
                    fmr03encerranteincial = table.Column<decimal>(name: "fmr03_encerranteincial", type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr03encerrantefinal = table.Column<decimal>(name: "fmr03_encerrantefinal", type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr03identfid1 = table.Column<string>(name: "fmr03_identfid1", type: "varchar(20)", unicode: false, maxLength: 20, nullable: false),
                    fmr03identfid2 = table.Column<string>(name: "fmr03_identfid2", type: "varchar(20)", unicode: false, maxLength: 20, nullable: true),
                    fmr02id = table.Column<Guid>(name: "fmr02_id", type: "uniqueidentifier", nullable: false),
                    fmr03quantidade = table.Column<decimal>(name: "fmr03_quantidade", type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr03strfull = table.Column<string>(name: "fmr03_strfull", type: "varchar(200)", unicode: false, maxLength: 200, nullable: false),
                    fmr03tipouso = table.Column<string>(name: "fmr03_tipouso", type: "varchar(3)", unicode: false, maxLength: 3, nullable: true),
                    fmr03valortotal = table.Column<decimal>(name: "fmr03_valortotal", type: "decimal(18,2)", precision: 18, scale: 2, nullable: false),
                    fmr03valorunitario = table.Column<decimal>(name: "fmr03_valorunitario", type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr03valorunitariooriginal = table.Column<decimal>(name: "fmr03_valorunitariooriginal", type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr03vinculoinfo = table.Column<string>(name: "fmr03_vinculoinfo", type: "varchar(60)", unicode: false, maxLength: 60, nullable: true)
                },
                constraints: table =>
                {
                    // The bigint identity is the sole key. Nothing here stops two rows from
                    // carrying identical readings for the same fmr02_id and bico code.
                    table.PrimaryKey("PK_fmr03_abastecimentos", x => x.fmr03id);
                    // Cascade delete: deleting a monitor row deletes all of its rows here.
                    // fmr02_id is NOT NULL, so every row must belong to an existing monitor.
                    table.ForeignKey(
                        name: "FK_fmr03_abastecimentos_fmr02_monitorescombustivel_fmr02_id",
                        column: x => x.fmr02id,
                        principalSchema: "fmr",
                        principalTable: "fmr02_monitorescombustivel",
                        principalColumn: "fmr02_id",
                        onDelete: ReferentialAction.Cascade);
                });

            // fmr04_id has no identity annotation, so the inserting code chooses it. The three
            // fmr04_valor_nivel columns and the total and last value columns are decimal(18,3).
            // The two pp date columns are the only nullable ones.
            migrationBuilder.CreateTable(
                name: "fmr04_bicos",
                schema: "fmr",
                columns: table => new
                {
                    fmr04id = table.Column<int>(name: "fmr04_id", type: "int", nullable: false),
                    fmr02id = table.Column<Guid>(name: "fmr02_id", type: "uniqueidentifier", nullable: false),
                    fmr04casasdecimais = table.Column<int>(name: "fmr04_casasdecimais", type: "int", nullable: false),
                    fmr04codigo = table.Column<string>(name: "fmr04_codigo", type: "varchar(3)", unicode: false, maxLength: 3, nullable: false),
                    fmr04descricao = table.Column<string>(name: "fmr04_descricao", type: "varchar(120)", unicode: false, maxLength: 120, nullable: false),
                    fmr04desativado = table.Column<bool>(name: "fmr04_desativado", type: "bit", nullable: false),
                    fmr04numero = table.Column<string>(name: "fmr04_numero", type: "varchar(3)", unicode: false, maxLength: 3, nullable: false),
                    fmr04ppativo = table.Column<bool>(name: "fmr04_ppativo", type: "bit", nullable: false),
                    fmr04ppativacao = table.Column<DateTime>(name: "fmr04_ppativacao", type: "datetime2", nullable: true),
                    fmr04pptimeout = table.Column<DateTime>(name: "fmr04_pptimeout", type: "datetime2", nullable: true),
                    fmr04produtoid = table.Column<int>(name: "fmr04_produtoid", type: "int", nullable: false),
                    fmr04status = table.Column<int>(name: "fmr04_status", type: "int", nullable: false),
                    fmr04totalquantidade = table.Column<decimal>(name: "fmr04_totalquantidade", type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr04totalvalor = table.Column<decimal>(name: "fmr04_totalvalor", type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr04ultimaquantidade = table.Column<decimal>(name: "fmr04_ultimaquantidade", type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr04ultimovalor = table.Column<decimal>(name: "fmr04_ultimovalor", type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr04valor_nivel0 = table.Column<decimal>(name: "fmr04_valor_nivel0", type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr04valor_nivel1 = table.Column<decimal>(name: "fmr04_valor_nivel1", type: "decimal(18,3)", precision: 18, scale: 3, nullable: false),
                    fmr04valor_nivel2 = table.Column<decimal>(name: "fmr04_valor_nivel2", type: "decimal(18,3)", precision: 18, scale: 3, nullable: false)
                },
                constraints: table =>
                {
                    // Composite key: fmr04_id only has to be unique within one fmr02_id. For
                    // example, id 1 may exist under two different monitors, but not twice under
                    // the same one.
                    table.PrimaryKey("PK_fmr04_bicos", x => new { x.fmr04id, x.fmr02id });
                    // Cascade delete from "fmr02_monitorescombustivel" removes a monitor's rows
                    // here along with its rows in "fmr03_abastecimentos". Each table reaches the
                    // monitor through a single cascading key.
                    table.ForeignKey(
                        name: "FK_fmr04_bicos_fmr02_monitorescombustivel_fmr02_id",
                        column: x => x.fmr02id,
                        principalSchema: "fmr",
                        principalTable: "fmr02_monitorescombustivel",
                        principalColumn: "fmr02_id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Indexes the foreign-key column, so finding the monitors that use one fmr01 row,
            // which the cascade delete also needs, does not scan the table.
            migrationBuilder.CreateIndex(
                name: "IX_fmr02_monitorescombustivel_fmr01_id",
                schema: "fmr",
                table: "fmr02_monitorescombustivel",
                column: "fmr01_id");

            // Supports lookups and cascade deletes of "fmr03_abastecimentos" rows by monitor. The
            // primary key is on fmr03_id alone and does not help with this.
            migrationBuilder.CreateIndex(
                name: "IX_fmr03_abastecimentos_fmr02_id",
                schema: "fmr",
                table: "fmr03_abastecimentos",
                column: "fmr02_id");

            // The primary key here starts with fmr04_id, so its index cannot serve searches on
            // fmr02_id alone. This separate index covers those searches and the cascade delete
            // from the monitor table.
            migrationBuilder.CreateIndex(
                name: "IX_fmr04_bicos_fmr02_id",
                schema: "fmr",
                table: "fmr04_bicos",
                column: "fmr02_id");
        }
    }
}
