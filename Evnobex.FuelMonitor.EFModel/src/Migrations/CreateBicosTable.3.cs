using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Evnobex.FuelMonitor.EFModel.Migrations
{
    /// <inheritdoc />
    public partial class CreateBicosTable : Migration
    {
    }
}
