using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Evnobex.DataTrack.EFModel;
using Evnobex.DataTrack.EFModel.Data;
using Evnobex.DataTrack.Repository;
using FenteDex.Library.Converters;
using FenteDex.Library.DataObjects.DataTrack;
using FenteDex.Library.Extensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Xunit;

namespace Evnobex.Tests
{
    /// <summary>
    /// DataTrack without its databases: ModelDb reads appsettings.json from the working directory and
    /// builds its model only.
    /// </summary>
    public class DataTrackTests
    {
        /// <summary>
        /// Writes a minimal appsettings.json only when none exists, so a file already in the
        /// working directory is kept as it is.
        /// </summary>
        public DataTrackTests()
        {
            if (!File.Exists("appsettings.json"))
                File.WriteAllText("appsettings.json", "{\"ConnectionStrings\":{\"DefaultConnection\":\"Server=localhost;Database=fentedex\"}}");
        }

        /// <summary>
        /// Single fails the test when the seeded JSON has no mapping with this Id, or more than
        /// one.
        /// </summary>
        private static MapeamentoIntegracao MapaSemeado(string id)
        {
            using var ctx = new ModelDb();
            return ctx.GetResourceContentString("Evnobex.DataTrack.EFModel.InitialData.sis01mapeamentosintegracao.json")
                .Deserializejson<List<MapeamentoIntegracao>>().Single(m => m.Id == id);
        }

        [Fact]
        public void ModelDb_ConfereComSnapshotDasMigracoes()
        {
            using var ctx = new ModelDb();

            // False only while the model matches the migrations' snapshot; a model change without
            // a migration fails here.
            Assert.False(ctx.Database.HasPendingModelChanges());
            // Adding or removing a migration means changing this 6.
            Assert.Equal(6, ctx.GetService<IMigrationsAssembly>().Migrations.Count);
            // The initial load asks for ordem 0 first.
            Assert.Equal(0, MapaSemeado("CAD05").CargaInicialOrdem);
            var trigger = ctx.GetResourceContentString("Evnobex.DataTrack.EFModel.Scripts.Triggers.PayloadTrack.sql");
            // The resource keeps its {...} placeholders unreplaced; these asserts pin their exact
            // names.
            Assert.Contains("CREATE TRIGGER {TABLE_CODE} ON {TABLE_NAME}", trigger);
            Assert.Contains("[{DATABASENAME}].[hfr].[JobQueue]", trigger);
        }

        [Fact]
        public void PayloadDoPublicador_LidoPeloAssinante()
        {
            var sql = "DELETE FROM dbo.cad05_pdvs WHERE cad05_descricao = 'Balcão 2'";
            var assinante = Guid.NewGuid().ToString();

            using var repo = new PayloadRepository();
            var payload = repo.CreatePayload("CAD05", 0, sql, assinante, "DELETE");

            // The hub carries it as JSON and the subscriber reads it as a PayloadMessage.
            var web = new JsonSerializerOptions(JsonSerializerDefaults.Web);
            // Web defaults write camelCase names and read them ignoring case, so only the property
            // names of the two types need to match.
            var mensagem = JsonSerializer.Deserialize<PayloadMessage>(JsonSerializer.Serialize(payload, web), web);

            Assert.Equal("DELETE", mensagem.Action);
            Assert.Equal("CAD05", mensagem.Destino);
            // Dados carries the SQL compressed and in Base64; decompressing must give back the
            // exact text.
            Assert.Equal(sql, mensagem.Dados.DecompressFromBase64());
            Assert.Equal(40, payload.Hash.Length);
        }

        [Fact]
        public void QueryFiltersDoAssinante_AplicadosAoScriptDoMapa()
        {
            var map = MapaSemeado("CAD05");
            var script = map.ScriptSelect + " " + map.ScriptWhereInitial;

            // Each filter is {placeholder}:value ending in ';'. The assert expects
            // ScriptWhereInitial to become this WHERE, with the GUID in place of {empresaid}.
            var assinante = new Subscriber { QueryFilters = "{empresaid}:8C3E5F0A-1B2C-4D5E-8F90-A1B2C3D4E5F6;" };
            Assert.Equal(map.ScriptSelect + " WHERE cp.ent01_empresaid = '8C3E5F0A-1B2C-4D5E-8F90-A1B2C3D4E5F6'", assinante.AplicaQueryFilters(script));

            // A subscriber without filters gets the script as it is.
            Assert.Equal(script, new Subscriber { QueryFilters = "" }.AplicaQueryFilters(script));
        }
    }
}
