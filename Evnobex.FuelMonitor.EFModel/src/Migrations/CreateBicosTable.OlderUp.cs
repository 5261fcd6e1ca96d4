/*
 * Creates schema fmr and one table in it, keyed by two int columns and carrying a decimal(18, 3)
 * value, an int and a datetime2 column. Up first ensures the schema and then creates the table
 * inside it.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;
using System;

#nullable disable

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    [DbContext(typeof(ModelDb))]
    [Migration("20230116081924_000")]
    public partial class CreateBicosTable : Migration
    {
        /// <summary>
        /// Only Up is defined here; the Down in CreateBicosTable.Down.cs drops the table from schema
        /// fmr, where this Up creates it.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The schema has to exist before CreateTable can place the table in it; EnsureSchema
            // leaves an existing schema as it is.
            migrationBuilder.EnsureSchema(
                name: "fmr");

            // Every column is non-nullable. decimal(18, 3) keeps three fractional digits, so
            // 5.1234 is stored as 5.123.
            migrationBuilder.CreateTable(
                name: "fmr05_precopersonalizado",
                schema: "fmr",
                columns: table => new
                {
                    fmr05produtoid = table.Column<int>(type: "int", nullable: false),
                    fmr05identificadorid = table.Column<int>(type: "int", nullable: false),
                    fmr05preco = table.Column<decimal>(type: "decimal(18, 3)", nullable: false),
                    fmr05usuarioinclusao = table.Column<int>(type: "int", nullable: false),
                    fmr05datainclusao = table.Column<DateTime>(type: "datetime2", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key lets each pair of the two id columns appear only once, so
                    // inserting a second row with the same pair fails.
                    table.PrimaryKey("PK_fmr05_precopersonalizado", x => new { x.fmr05produtoid, x.fmr05identificadorid });
                });
        }
    }
}
