/*
 * Entity Framework Core context for the fuel monitor data, backed by SQL Server. Each time the
 * context is configured, it reads the connection string from appsettings.json in the current
 * working directory. Model building puts every table without its own schema under "fmr", then
 * applies the base model setup and the per-entity configurations. Seeding loads protocol records
 * from a JSON resource, and named SQL select scripts are read from resources embedded in this
 * assembly.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;
using FenteDex.EFLibrary.BaseObjects;
using FenteDex.Library.Extensions;
using Evnobex.FuelMonitor.BaseModels;
using Evnobex.FuelMonitor.EFModel.Configuration;

namespace Evnobex.FuelMonitor.EFModel;

public class ModelDb : ModelDbBase
{
    /// <summary>
    /// Delegates to the provider constructor with a newly built, empty service provider.
    /// </summary>
    public ModelDb() : this(new ServiceCollection().BuildServiceProvider())
    {
    }

    public ModelDb(IServiceProvider serviceprovider) : base(serviceprovider)
    {
    }

    public ModelDb(DbContextOptions<ModelDb> options) : this(new ServiceCollection().BuildServiceProvider())
    {
    }

    public override string GetSelect(string select)
    {
        string AssemblyName = GetType().Assembly.GetName().Name;
        // The resource name is built from the assembly name, so select "X" in assembly "A"
        // resolves to "A.Scripts.Selects.X.sql".
        return GetResourceContentString($"{AssemblyName}.Scripts.Selects.{select}.sql");
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        IConfigurationBuilder configbuilder = (new ConfigurationBuilder());
        // The path is relative to the process working directory, not the executable's folder, and
        // the file is not marked optional, so Build throws if it is absent.
        configbuilder.SetBasePath(Directory.GetCurrentDirectory()).AddJsonFile($"appsettings.json");

        IConfigurationRoot _config = configbuilder.Build();
        string connStr = _config.GetConnectionString("DefaultConnection");
        optionsBuilder.UseSqlServer(connStr);
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // The schema comes from DefaultSchema, so overriding that property moves every table
        // without an explicit schema.
        modelBuilder.HasDefaultSchema(DefaultSchema);

        base.OnModelCreating(modelBuilder);

        modelBuilder.ApplyConfiguration(new LOG01Configuration());
        modelBuilder.ApplyConfiguration(new FMR01Configuration());
        modelBuilder.ApplyConfiguration(new FMR02Configuration());
        modelBuilder.ApplyConfiguration(new FMR03Configuration());
        modelBuilder.ApplyConfiguration(new FMR04Configuration());
        modelBuilder.ApplyConfiguration(new FMR05Configuration());
        modelBuilder.ApplyConfiguration(new FMR06Configuration());
        modelBuilder.ApplyConfiguration(new FMR07Configuration());
        modelBuilder.ApplyConfiguration(new FMR08Configuration());
        modelBuilder.ApplyConfiguration(new FMR09Configuration());
        modelBuilder.ApplyConfiguration(new FMR10Configuration());
        modelBuilder.ApplyConfiguration(new FMR11Configuration());

        modelBuilder.ApplyConfiguration(new SIS00Configuration());
        modelBuilder.ApplyConfiguration(new SIS01Configuration());
    }

    /// <summary>   Seeding data. </summary>

    protected override void SeedingData()
    {
        try
        {
            // Loads Protocolo rows from a JSON resource whose name is in the BaseModels namespace.
            SeedData<Protocolo>("Evnobex.FuelMonitor.BaseModels.InitialData.fmr01protocolos.json", false);
        }
        catch (Exception exc)
        {
            // The exception is logged and not rethrown, so a seeding failure does not propagate to
            // the caller.
            Logger.Error(exc.FullMessageException());
        }
    }

    public override string DbVersion => GetType().Assembly.GetName().Version.ToString();
    public override string DefaultSchema => "fmr";

    public virtual DbSet<Abastecimento> Abastecimentos { get; set; }
    public virtual DbSet<AbastecimentoIgnorado> AbastecimentosIgnorados { get; set; }
    public virtual DbSet<Agendamento> Agendamentos { get; set; }
    public virtual DbSet<Bico> Bicos { get; set; }
    public virtual DbSet<CartaoIdentFid> CartoesIdentFid { get; set; }
    public virtual DbSet<Descarga> Descargas { get; set; }
    public virtual DbSet<InformacaoDoSistema> InformacoesDoSistema { get; set; }
    public virtual DbSet<LogEvento> LogEventos { get; set; }
    public virtual DbSet<Medicao> Medicoes { get; set; }
    public virtual DbSet<MonitorCombustivel> Monitores { get; set; }
    public virtual DbSet<Protocolo> Protocolos { get; set; }
    public virtual DbSet<Tanque> Tanques { get; set; }
}
