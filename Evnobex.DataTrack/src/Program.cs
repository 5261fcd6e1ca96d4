using Hangfire;
using Hangfire.SqlServer;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.Interfaces;
using Evnobex.DataTrack.Api;
using Evnobex.DataTrack.Api.Hub;

var builder = Host.CreateApplicationBuilder(args);

var dbcnn = builder.Configuration.GetConnectionString("DefaultConnection");
var appConfig = builder.Configuration.GetSection("AppConfig").Get<AppConfig>();

builder.Services.AddSingleton<ISessionInfo>(new SessionInfo(appConfig));

// Cada início enfileira de novo os jobs de envio, então os jobs do Hangfire da execução anterior são descartados
StartJobService.HangfireCleanUp(dbcnn, "hfr");
builder.Services.AddHangfire(c => c.UseSqlServerStorage(dbcnn, new SqlServerStorageOptions { SchemaName = "hfr" }));
builder.Services.AddHangfireServer();
builder.Services.AddHostedService<StartJobService>();

var host = builder.Build();

HubListner.Configure(host.Services.GetRequiredService<IServiceScopeFactory>());
HubListner.Instance.Start(appConfig.AppId);
host.Services.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping.Register(HubListner.Instance.Stop);

host.Run();
