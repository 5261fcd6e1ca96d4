/*
 * Widens the subscriber authorization key column in dtk.sis03_assinantes from nvarchar(20) to
 * nvarchar(100) and keeps it non-null, while rollback narrows it back to 20; the target model
 * built alongside records the 100-character length.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Evnobex.DataTrack.EFModel.Migrations;

/// <inheritdoc />
public partial class WidenSubscriberAuthKeyColumn : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Widening keeps every existing value, since any key of up to 20 characters fits in 100.
        migrationBuilder.AlterColumn<string>(
            name: "sis03_chaveautorizacao",
            schema: "dtk",
            table: "sis03_assinantes",
            type: "nvarchar(100)",
            maxLength: 100,
            nullable: false,
            oldClrType: typeof(string),
            oldType: "nvarchar(20)",
            oldMaxLength: 20);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // SQL Server refuses this narrowing while any stored key is longer than 20 characters, so
        // such rows must be shortened or removed before rolling back.
        migrationBuilder.AlterColumn<string>(
            name: "sis03_chaveautorizacao",
            schema: "dtk",
            table: "sis03_assinantes",
            type: "nvarchar(20)",
            maxLength: 20,
            nullable: false,
            oldClrType: typeof(string),
            oldType: "nvarchar(100)",
            oldMaxLength: 100);
    }
}
