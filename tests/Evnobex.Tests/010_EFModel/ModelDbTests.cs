using System.IO;
using System.Linq;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.EFModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Xunit;

namespace Evnobex.Tests
{
    public class ModelDbTests
    {
        /// <summary>
        /// ModelDb reads appsettings.json from the working directory; no database is reached.
        /// </summary>
        [Fact]
        public void Modelo_MontaSemBanco_ComMigracoesEScripts()
        {
            if (!File.Exists("appsettings.json"))
                File.WriteAllText("appsettings.json", "{\"ConnectionStrings\":{\"DefaultConnection\":\"Server=localhost;Database=virtuedb-fmr\"}}");
            using var ctx = new ModelDb();

            var bico = ctx.Model.FindEntityType(typeof(Bico));
            Assert.Equal(new[] { "Id", "MonitorId" }, bico.FindPrimaryKey().Properties.Select(p => p.Name));
            // MessageQueueRepository's SQL reads mq.sis01_conexoes.
            Assert.Equal("mq", ctx.Model.FindEntityType(typeof(ConexaoMQ)).GetSchema());

            Assert.False(ctx.Database.HasPendingModelChanges());
            // The first migration creates the nozzles with the same key as the model.
            var migracoes = ctx.GetService<IMigrationsAssembly>();
            var bicos = migracoes.CreateMigration(migracoes.Migrations["20230116081924_000"], "Microsoft.EntityFrameworkCore.SqlServer")
                .UpOperations.OfType<CreateTableOperation>().Single(t => t.Name == "fmr04_bicos");
            Assert.Equal(new[] { "fmr04_id", "fmr02_id" }, bicos.PrimaryKey.Columns);

            Assert.Contains("fmr.fmr02_monitorescombustivel", ctx.GetSelect("NextCode_Monitores"));
            // SeedingData logs and goes on when its resource is missing.
            Assert.Contains("Evnobex.FuelMonitor.BaseModels.InitialData.fmr01protocolos.json",
                typeof(Protocolo).Assembly.GetManifestResourceNames());
        }
    }
}
