using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    /// <summary>
    /// Between 005 and 007: drops the tank tables of 004 (int keys), which 007 creates again with
    /// Guid keys, and adds sis00_idsistema to the monitors (renamed by 009). Only a database still
    /// holding the 004 tables is changed, so databases past 007 are left as they are: the guard
    /// tests fmr0/_desativado, the name 004 gave the tanks' disabled flag (007 names it fmr08_desativado).
    /// </summary>
    [DbContext(typeof(ModelDb))]
    [Migration("20240125073300_006")]
    public class _006 : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(@"IF COL_LENGTH('fmr.fmr08_tanques', 'fmr0/_desativado') IS NOT NULL
BEGIN
    DROP TABLE fmr.fmr10_medicoes;
    DROP TABLE fmr.fmr09_descargas;
    DROP TABLE fmr.fmr08_tanques;
    ALTER TABLE fmr.fmr02_monitorescombustivel ADD sis00_idsistema uniqueidentifier NULL;
END");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
