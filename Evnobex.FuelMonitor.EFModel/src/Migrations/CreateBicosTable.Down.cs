/*
 * Reverts this migration by dropping eight tables, all in the fmr schema, so their rows are lost.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    public partial class CreateBicosTable : Migration
    {
        /// <summary>
        /// Entity Framework Core runs this when the migration is rolled back; each DropTable call
        /// takes the table name first and the schema second.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable("fmr03_abastecimentos", "fmr");
            migrationBuilder.DropTable("fmr04_bicos", "fmr");
            migrationBuilder.DropTable("fmr05_precopersonalizado", "fmr");
            migrationBuilder.DropTable("fmr06_agendamentos", "fmr");
            migrationBuilder.DropTable("log01_eventos", "fmr");
            migrationBuilder.DropTable("sis00_informacoesdosistema", "fmr");
            migrationBuilder.DropTable("fmr02_monitorescombustivel", "fmr");
            migrationBuilder.DropTable("fmr01_protocolosmonitorcombustivel", "fmr");
        }
    }
}
