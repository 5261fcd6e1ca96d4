using System.Globalization;
using System.Text;
using Hangfire;
using Hangfire.SqlServer;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.OData;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using NLog.Web;
using FenteDex.Library.DataObjects.Config;
using Evnobex.FuelMonitor.Api;
using Evnobex.FuelMonitor.Api.Hub;
using Evnobex.FuelMonitor.BaseModels.Proxy;
using Evnobex.FuelMonitor.Repository;
using Evnobex.FuelMonitor.Repository.Hub;

// Leitura dos abastecimentos (datas e valores) no formato pt-BR
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture =
    CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("pt-BR");

var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
builder.Host.UseNLog();
LogKey.Initialize(builder.Configuration);

var dbcnn = builder.Configuration.GetConnectionString("DefaultConnection");
var appConfig = builder.Configuration.GetSection("AppConfig").Get<AppConfig>();

builder.Services.AddHttpContextAccessor();
builder.Services.AddControllers()
    .AddNewtonsoftJson(o =>
    {
        o.SerializerSettings.ContractResolver = new DefaultContractResolver();
        o.SerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
    })
    .AddOData();
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme)
    .AddJwtBearer(o => o.TokenValidationParameters = new TokenValidationParameters
    {
        IssuerSigningKey = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(LogKey.Secret)),
        ValidateIssuer = false,
        ValidateAudience = false
    });
builder.Services.AddSignalR();

StartJobService.HangfireCleanUp(dbcnn, "hfr");
builder.Services.AddHangfire(c => c.UseSqlServerStorage(dbcnn, new SqlServerStorageOptions { SchemaName = "hfr" }));
builder.Services.AddHangfireServer();
builder.Services.AddHostedService<StartJobService>();

var app = builder.Build();
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.MapHub<LocalHub>("/localhub");

// Atualização do banco e conexão com o HUB central depois que o host já atende
app.Lifetime.ApplicationStarted.Register(() =>
{
    SistemaRepository.Instance.VerifyPendingChanges(appConfig.AppId, typeof(Program).Assembly.GetName().Version.ToString(), appConfig.Tenant.UrlMq);
    HubListner.Instance.Start(appConfig.AppId);
});

app.Run();
