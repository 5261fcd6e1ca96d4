/*
 * Starts and stops the Web API host. Application_Start loads appconfig.json and builds one DI
 * container shared by Web API, the service locator and Hangfire. It then configures CORS, the
 * token handler, JSON and routes, and applies a pending system update. When enabled, it starts
 * Hangfire on its own database and queues the startup jobs. Last, it starts four hub listeners
 * that Application_End stops. Hangfire's database is created through master if missing; an
 * existing one has its hfr schema dropped before storage is set up.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Security.Principal;
using System.Web;
using System.Web.Configuration;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.Http.Controllers;
using System.Web.Http.Dependencies;
using System.Web.Http.Routing;
using Dapper;
using Hangfire;
using Hangfire.AspNet;
using Hangfire.Server;
using Hangfire.SqlServer;
using Hangfire.Throttling;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using FenteDex.Api.Security;
using FenteDex.Controllers;
using FenteDex.Controllers.Helpers;
using FenteDex.Controllers.Services;
using FenteDex.Controllers.Services.Hub;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.DataObjects.Config;
using FenteDex.Library.Extensions;
using FenteDex.Library.Hangfire;
using FenteDex.Library.Interfaces;
using FenteDex.Repository.Sistema;

namespace FenteDex.Api
{
    /// <summary>
    /// WebApiApplication.
    /// </summary>
    /// <seealso cref="System.Web.HttpApplication" />
    public class WebApiApplication : HttpApplication
    {
        /// <summary>
        /// Registered with the Syncfusion license provider first thing in Application_Start.
        /// </summary>
        private const string SyncfusionLicenseKey = "YOUR_SYNCFUSION_LICENSE_KEY";
        /// <summary>
        /// Loaded by GetAppConfig in Application_Start and read later by SetupServer and
        /// HangfireCleanUp, which therefore depend on startup having run first.
        /// </summary>
        private AppConfig _appConfig;
        /// <summary>
        /// One container backs the Web API resolver, the service locator and the Hangfire
        /// activator, so singletons such as ISessionInfo are shared among them.
        /// </summary>
        private ServiceProvider _provider;

        /// <summary>
        /// Doubles each closing bracket so a name can sit inside [ ] in SQL: "a]b" becomes "a]]b"
        /// and is written as [a]]b]. Null stays null.
        /// </summary>
        private static string EscapeIdentifier(string name)
        {
            return name == null ? null : name.Replace("]", "]]");
        }

        /// <summary>
        /// Makes sure the Hangfire database exists and, when it already existed, drops the Hangfire
        /// tables and schema named by schemaname. Any failure is swallowed, so startup goes on
        /// either way.
        /// </summary>
        public void HangfireCleanUp(string dbcnn, string schemaname)
        {
            try
            {
                var dbexist = false;

                // Connecting to master lets the check and CREATE DATABASE run before the target
                // database exists.
                using (var connection = new SqlConnection(_appConfig.Tenant.DbCnnString.Replace("{db_name}", "master")))
                {
                    connection.Open();

                    var dbName = EscapeIdentifier(_appConfig.Tenant.DbNameHfr);
                    // The name goes in as a parameter; QueryFirstOrDefault gives false when no row
                    // matches, which means the database is missing.
                    var exists = connection.QueryFirstOrDefault<bool>("SELECT 1 FROM sys.databases WHERE [name] = @name", new { name = _appConfig.Tenant.DbNameHfr });
                    if (!exists)
                    {
                        // DDL takes no parameters, hence the bracketed, escaped name.
                        connection.ExecuteNonQuery("CREATE DATABASE [" + dbName + "]");
                        // dbexist true here marks a database created in this call, which then
                        // skips the drops below.
                        dbexist = true;
                    }

                    // Runs for new and existing databases alike.
                    connection.ExecuteNonQuery("ALTER  DATABASE [" + dbName + "] SET RECOVERY SIMPLE");
                }

                if (!dbexist)
                {
                    using (var connection = new SqlConnection(dbcnn))
                    {
                        connection.Open();

                        // HangFire tem um bug que só dá pra resolver dropando o schema toda vez que a aplicação é reiniciada.
                        // A recomendação do mantenedor é esse SQL abaixo.
                        // https://github.com/HangfireIO/Hangfire/issues/921

                        schemaname = EscapeIdentifier(schemaname);

                        // A table, constraint or schema already gone (a cleanup cut short before)
                        // is skipped alone, so the statements after it still run.
                        void Drop(string sql)
                        {
                            try { connection.ExecuteNonQuery(sql); }
                            catch (SqlException ex) when (ex.Number == 3701 || ex.Number == 3728 || ex.Number == 4902 || ex.Number == 15151) { }
                        }

                        // Foreign keys go first so the tables they point to can be dropped; the
                        // schema goes last, once it is empty.
                        Drop("ALTER TABLE [" + schemaname + "].[State] DROP CONSTRAINT [FK_HangFire_State_Job];");
                        Drop("ALTER TABLE [" + schemaname + "].[JobParameter] DROP CONSTRAINT [FK_HangFire_JobParameter_Job];");

                        Drop("DROP TABLE [" + schemaname + "].[Schema];");
                        Drop("DROP TABLE [" + schemaname + "].[Job];");
                        Drop("DROP TABLE [" + schemaname + "].[State];");
                        Drop("DROP TABLE [" + schemaname + "].[JobParameter];");
                        Drop("DROP TABLE [" + schemaname + "].[JobQueue];");
                        Drop("DROP TABLE [" + schemaname + "].[Server];");
                        Drop("DROP TABLE [" + schemaname + "].[List];");
                        Drop("DROP TABLE [" + schemaname + "].[Set];");
                        Drop("DROP TABLE [" + schemaname + "].[Counter];");
                        Drop("DROP TABLE [" + schemaname + "].[Hash];");
                        Drop("DROP TABLE [" + schemaname + "].[AggregatedCounter];");
                        Drop("DROP SCHEMA [" + schemaname + "];");

                        connection.Close();
                    }

                }
            }
            catch
            {
                // ignored
            }
        }

        // This method is required by Hangfire.
        private IEnumerable<IDisposable> SetupServer()
        {
            // Being an iterator, the body runs only when HangfireAspNet.Use enumerates it, so the
            // job filter, cleanup and storage setup all happen at that moment.
            GlobalJobFilters.Filters.Add(new HangfireJobHelper(_appConfig));
            // Cleanup targets the same database and "hfr" schema that the storage below uses; both
            // names must stay in step.
            HangfireCleanUp(_appConfig.Tenant.DbCnnString.Replace("{db_name}", _appConfig.Tenant.DbNameHfr), "hfr");
            var hangfireConf = Hangfire.GlobalConfiguration.Configuration
                .SetDataCompatibilityLevel(CompatibilityLevel.Version_170)
                .UseSimpleAssemblyNameTypeSerializer().UseRecommendedSerializerSettings()
                .UseActivator(new DIActivator(_provider))
                .UseSqlServerStorage(_appConfig.Tenant.DbCnnString.Replace("{db_name}", _appConfig.Tenant.DbNameHfr), new SqlServerStorageOptions()
                {
                    CommandBatchMaxTimeout = TimeSpan.FromMinutes(5),
                    SlidingInvisibilityTimeout = TimeSpan.FromMinutes(5),
                    QueuePollInterval = TimeSpan.Zero,
                    UseRecommendedIsolationLevel = true,
                    DisableGlobalLocks = true,
                    SchemaName = "hfr"
                });
            // Throttling is added to the same global configuration before the server is created.
            hangfireConf.UseThrottling();
            // The server processes only the "default" and "dtk" queues.
            yield return new BackgroundJobServer(new BackgroundJobServerOptions()
            {
                Queues = new string[2] {"default", "dtk"}
            });
        }

        /// <summary>
        /// Reads appconfig.json from the base directory and stamps the executing assembly's version
        /// on it.
        /// </summary>
        private void GetAppConfig()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appconfig.json");
            if (!File.Exists(path))
                _appConfig = null;

            using (var sr = new StreamReader(path))
            {
                _appConfig = JsonConvert.DeserializeObject<AppConfig>(sr.ReadToEnd());
            }

            _appConfig.Version = assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// Takes the [Route] of an action a controller inherits (Sistema.CommomController's), which the
        /// default provider skips.
        /// </summary>
        private class InheritedDirectRouteProvider : DefaultDirectRouteProvider
        {
            protected override IReadOnlyList<IDirectRouteFactory> GetActionRouteFactories(HttpActionDescriptor actionDescriptor)
            {
                return actionDescriptor.GetCustomAttributes<IDirectRouteFactory>(inherit: true);
            }
        }

        internal void RegisterHttpConfiguration(HttpConfiguration config)
        {
            // Any origin, header and method is allowed for every controller.
            config.EnableCors(new EnableCorsAttribute("*", "*", "*"));
            // Exception details appear in error responses only for requests from the local
            // machine.
            config.IncludeErrorDetailPolicy = IncludeErrorDetailPolicy.LocalOnly;
            // The token handler runs for every request, so controllers see the principal it sets.
            config.MessageHandlers.Add(new RequestInterceptor());
            // Attribute routes are mapped before the convention routes below, so they are tried
            // first.
            config.MapHttpAttributeRoutes(new InheritedDirectRouteProvider());
            // Cyclic references are skipped instead of making serialization throw.
            config.Formatters.JsonFormatter.SerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            // DateTime values are treated as unspecified, so no offset or UTC conversion is
            // applied.
            config.Formatters.JsonFormatter.SerializerSettings.DateTimeZoneHandling = DateTimeZoneHandling.Unspecified;
            config.Formatters.JsonFormatter.SerializerSettings.DateFormatHandling = DateFormatHandling.IsoDateFormat;

            // Routes are tried in the order added: api/pedidos/listar/7 binds action listar and id
            // 7 here, while api/pedidos, which lacks an action segment, falls to BasicRoute.
            config.Routes.MapHttpRoute(
                name: "ActionRoute",
                routeTemplate: "api/{controller}/{action}/{id}",
                defaults: new
                {
                    id = RouteParameter.Optional
                }
                );

            config.Routes.MapHttpRoute(
                name: "BasicRoute",
                routeTemplate: "api/{controller}/{id}",
                defaults: new
                {
                    id = RouteParameter.Optional
                }
            );
        }

        protected void Application_End(object sender, EventArgs e)
        {
            // Stops the same four listeners started at the end of Application_Start.
            SystemHubListener.Instance.Stop(true);
            DtkHubListener.Instance.Stop(true);
            MessageHubListener.Instance.Stop(true);
            MonitorCombustiveisHubListener.Instance.Stop(true);
        }

        protected void Application_Error(object sender, EventArgs e)
        {
            Exception exception = Server.GetLastError();
        }

        /// <summary>
        /// Static, so it spans every HttpApplication instance in the app domain.
        /// </summary>
        private static bool _started;

        protected void Application_Start()
        {
            // Runs once per app domain, as under IIS, even when it threw; Mono's host calls it again on every request until it returns.
            if (_started)
                return;
            _started = true;

            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense(SyncfusionLicenseKey);

            GetAppConfig();

            // ISessionInfo's factory reads _appConfig when first resolved, so GetAppConfig must
            // have run before.
            var services = new ServiceCollection();
            services.AddSingleton<ISessionInfo>(x => new SessionInfo(_appConfig));
            services.AddTransient<HangFireServices>();
            services.AddSingleton<IApiTokenService, ApiTokenService>();
            _provider = services.BuildServiceProvider();

            // The locator wraps the same container and is published through the static Current.
            var locator = new DefaultServiceLocator(_provider);
            DefaultServiceLocator.Current = locator;
            services.AddSingleton<IServiceLocator>(locator);

            // Configure Web API with the dependency resolver.
            System.Web.Http.GlobalConfiguration.Configuration.DependencyResolver = new DependencyResolver(_provider);

            // Register your Web API controllers.
            System.Web.Http.GlobalConfiguration.Configure(RegisterHttpConfiguration);

            var sistemaRepository = SistemaRepository.Instance;
            // A pending update is applied before Hangfire and the hub listeners start.
            if (sistemaRepository.HasPendingUpdate(_appConfig.AppId))
            {
                sistemaRepository.ApplyPendingUpdate(_appConfig);
            }

            sistemaRepository.SetDebugEnvironment();
            // Marks the tenant Id key as "Updated" in the application settings once the update
            // step has run.
            WebConfigurationManager.AppSettings.Set(_appConfig.Tenant.Id, "Updated");

            // Inicializa os Hangfire.
            if (_appConfig.UseHangFire)
            {
                // Storage is set inside SetupServer, and the Enqueue calls below rely on it, so
                // Use must come first.
                HangfireAspNet.Use(SetupServer);
                // Every start enqueues one more run of each of these seven jobs.
                BackgroundJob.Enqueue<HangFireServices>(x => x.AgendarCaixaTesourariaAberFech(null));
                BackgroundJob.Enqueue<HangFireServices>(x => x.AgendaVerificacaoHistoricoMensagens(null));
                BackgroundJob.Enqueue<HangFireServices>(x => x.AgendarVerificacaoTitulosVencidos(null));
                BackgroundJob.Enqueue<HangFireServices>(x => x.VerificaSessoesAtivas(null));
                BackgroundJob.Enqueue<HangFireServices>(x => x.CheckTemporaryDownloads(null));
                BackgroundJob.Enqueue<HangFireServices>(x => x.MonitoringDocumentosPendentes(null));
                BackgroundJob.Enqueue<HangFireServices>(x => x.CreatePendingJobs(null));
            }

            // Listeners start last, after configuration, updates and jobs are in place.
            SystemHubListener.Instance.Start();
            DtkHubListener.Instance.Start();
            MessageHubListener.Instance.Start();
            MonitorCombustiveisHubListener.Instance.Start();
        }
    }
}
