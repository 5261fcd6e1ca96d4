using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;
using System.Linq;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.Library.DataObjects.Config;
using Evnobex.DataTrack.EFModel.Configuration;
using Evnobex.DataTrack.EFModel.Configuration.Relacionamentos;
using Evnobex.DataTrack.EFModel.Data;

namespace Evnobex.DataTrack.EFModel;

public class ModelDb : ModelDbBase
{
    public ModelDb() : this(new ServiceCollection().BuildServiceProvider())
    {
    }

    public ModelDb(IServiceProvider serviceprovider) : base(serviceprovider)
    {
    }

    public ModelDb(DbContextOptions<ModelDb> options) : this(new ServiceCollection().BuildServiceProvider())
    {
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        IConfigurationRoot _config = new ConfigurationBuilder().SetBasePath(Directory.GetCurrentDirectory()).AddJsonFile("appsettings.json").Build();
        optionsBuilder.UseSqlServer(_config.GetConnectionString("DefaultConnection"));
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.HasDefaultSchema(DefaultSchema);

        base.OnModelCreating(modelBuilder);

        modelBuilder.ApplyConfiguration(new LOG01Configuration());
        modelBuilder.ApplyConfiguration(new LOG02Configuration());
        modelBuilder.ApplyConfiguration(new LOG03Configuration());
        modelBuilder.ApplyConfiguration(new REL01Configuration());
        modelBuilder.ApplyConfiguration(new REL02Configuration());
        modelBuilder.ApplyConfiguration(new SIS00Configuration());
        modelBuilder.ApplyConfiguration(new SIS01Configuration());
        modelBuilder.ApplyConfiguration(new SIS02Configuration());
        modelBuilder.ApplyConfiguration(new SIS03Configuration());
    }

    /// <summary>
    /// Grava os mapeamentos de integração embutidos: inclui os novos e atualiza os scripts dos existentes.
    /// </summary>
    public void SeedingMaps()
    {
        SeedData<MapeamentoIntegracao>("Evnobex.DataTrack.EFModel.InitialData.sis01mapeamentosintegracao.json", false);
    }

    /// <summary>
    /// Exclui do banco do tenant as triggers de payload do tipo de integração (_dtk_{tipo}_...).
    /// </summary>
    public void DeleteTriggers(TenantConfig tenant)
    {
        var sql = "SELECT 'DROP TRIGGER ' + QUOTENAME(SCHEMA_NAME(o.schema_id)) + '.' + QUOTENAME(t.name) FROM sys.triggers t INNER JOIN sys.objects o ON o.object_id = t.parent_id WHERE t.name LIKE '_dtk_' + @tipo + '_%'";
        using (var conn = new SqlConnection(tenant.DbCnnString.Replace("{db_name}", tenant.DbName)))
        {
            foreach (var droptrigger in conn.Query<string>(sql, new { tipo = tenant.IntegracaoConfig.Tipo.ToLower() }).ToList())
                conn.Execute(droptrigger);
        }
    }

    public override string DefaultSchema => "dtk";
}
