using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    /// <summary>
    /// The hub connections (ConexaoMQ) that LocalHub records and MessageQueueRepository reads from
    /// mq.sis01_conexoes.
    /// </summary>
    [DbContext(typeof(ModelDb))]
    [Migration("20260410120000_016")]
    public class CreateConexoesMQTable : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The mq schema must exist before CreateTable places sis01_conexoes in it.
            // EnsureSchema creates it only when absent, so an existing mq schema does not stop the
            // migration.
            migrationBuilder.EnsureSchema(
                name: "mq");

            migrationBuilder.CreateTable(
                name: "sis01_conexoes",
                schema: "mq",
                columns: table => new
                {
                    sis01_id = table.Column<string>(type: "nvarchar(40)", maxLength: 40, nullable: false),
                    sis01_clienteid = table.Column<string>(type: "varchar(45)", unicode: false, maxLength: 45, nullable: false),
                    sis01_clientetipo = table.Column<string>(type: "varchar(3)", unicode: false, maxLength: 3, nullable: false),
                    sis01_dataadd = table.Column<DateTime>(type: "datetime2", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_sis01_conexoes", x => x.sis01_id);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops only the table, and the mq schema created by Up stays in place.
            migrationBuilder.DropTable(
                name: "sis01_conexoes",
                schema: "mq");
        }
    }
}
