using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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

            // 006 changes only a database that still holds 004's int-keyed tanks: its guard names a
            // column that 004's fmr08_tanques has and 007's has not.
            MigrationOperation[] Up(string id) => migracoes.CreateMigration(migracoes.Migrations[id], "Microsoft.EntityFrameworkCore.SqlServer").UpOperations.ToArray();
            string[] Tanques(string id) => Up(id).OfType<CreateTableOperation>().Single(t => t.Name == "fmr08_tanques").Columns.Select(c => c.Name).ToArray();
            var guarda = Regex.Match(Up("20240125073300_006").OfType<SqlOperation>().Single().Sql, @"COL_LENGTH\('fmr\.fmr08_tanques', '([^']+)'\)").Groups[1].Value;
            Assert.Contains(guarda, Tanques("20231023123707_004"));
            Assert.DoesNotContain(guarda, Tanques("20240125073304_007"));

            Assert.Contains("fmr.fmr02_monitorescombustivel", ctx.GetSelect("NextCode_Monitores"));
            // SeedingData logs and goes on when its resource is missing.
            Assert.Contains("Evnobex.FuelMonitor.BaseModels.InitialData.fmr01protocolos.json",
                typeof(Protocolo).Assembly.GetManifestResourceNames());
        }
    }
}
