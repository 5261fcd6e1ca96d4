/*
 * Adds the keys to a table definition that a migration is building: a composite primary key and a
 * foreign key with cascade delete. The method only reads two of the column builders on the table's
 * column object.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Migrations.Operations.Builders;
using ColumnBuilder = Microsoft.EntityFrameworkCore.Migrations.Operations.Builders.OperationBuilder<Microsoft.EntityFrameworkCore.Migrations.Operations.AddColumnOperation>;

#nullable disable

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    public partial class CreateBicosTable : Migration
    {
        private sealed partial class BicosTableBuilder
        {
            /// <summary>
            /// Expects the table builder for the 19-column layout; calling it again on the same
            /// builder would add a second primary key.
            /// </summary>
            internal void BuildBicosTable(
                CreateTableBuilder<BicosColumns<
                    ColumnBuilder, ColumnBuilder, ColumnBuilder, ColumnBuilder, ColumnBuilder,
                    ColumnBuilder, ColumnBuilder, ColumnBuilder, ColumnBuilder, ColumnBuilder,
                    ColumnBuilder, ColumnBuilder, ColumnBuilder, ColumnBuilder, ColumnBuilder,
                    ColumnBuilder, ColumnBuilder, ColumnBuilder, ColumnBuilder>> table)
            {
                // Uniqueness holds for the pair, so one fmr04id may repeat under different fmr02id
                // values.
                table.PrimaryKey("PK_fmr04_bicos", x => new { x.fmr04id, x.fmr02id });
                // Cascade means deleting a monitor row also deletes its rows here.
                table.ForeignKey(
                    name: "FK_fmr04_bicos_fmr02_monitorescombustivel_fmr02_id",
                    column: x => x.fmr02id,
                    principalTable: "fmr02_monitorescombustivel",
                    principalColumn: "fmr02_id",
                    principalSchema: "fmr",
                    onDelete: ReferentialAction.Cascade);
            }
        }
    }
}
