/*
 * Changes two identifier columns of table sis00_informacoesdosistema in schema fmr to non-Unicode
 * varchar(38), and both stay nullable. Down puts back their earlier types. sis00_empresaid grows
 * from varchar(14) to varchar(38), while sis00_ativacaoid keeps its length of 38 but switches from
 * nvarchar to varchar.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    public partial class WidenSistemaIdentifierColumns : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Going from 14 to 38 characters only widens the column, so every existing value still
            // fits.
            migrationBuilder.AlterColumn<string>(
                name: "sis00_empresaid",
                schema: "fmr",
                table: "sis00_informacoesdosistema",
                type: "varchar(38)",
                unicode: false,
                maxLength: 38,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "varchar(14)",
                oldUnicode: false,
                oldMaxLength: 14,
                oldNullable: true);

            // Only the character type changes here, since the length stays 38 on both sides.
            migrationBuilder.AlterColumn<string>(
                name: "sis00_ativacaoid",
                schema: "fmr",
                table: "sis00_informacoesdosistema",
                type: "varchar(38)",
                unicode: false,
                maxLength: 38,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(38)",
                oldMaxLength: 38,
                oldNullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Shrinking back to varchar(14) needs every stored value to be at most 14 characters,
            // or SQL Server rejects the change as truncating data.
            migrationBuilder.AlterColumn<string>(
                name: "sis00_empresaid",
                schema: "fmr",
                table: "sis00_informacoesdosistema",
                type: "varchar(14)",
                unicode: false,
                maxLength: 14,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "varchar(38)",
                oldUnicode: false,
                oldMaxLength: 38,
                oldNullable: true);

            // Goes back to Unicode nvarchar(38). Any varchar value of up to 38 characters fits at
            // the same length.
            migrationBuilder.AlterColumn<string>(
                name: "sis00_ativacaoid",
                schema: "fmr",
                table: "sis00_informacoesdosistema",
                type: "nvarchar(38)",
                maxLength: 38,
                nullable: true,
                oldClrType: typeof(string),
                oldType: "varchar(38)",
                oldUnicode: false,
                oldMaxLength: 38,
                oldNullable: true);
        }
    }
}
