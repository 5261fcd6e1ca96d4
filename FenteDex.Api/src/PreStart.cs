/*
 * Writes the tenant's database connection string from appconfig.json into the application's
 * web.config connection strings. SetTenantDbcnnString reads the JSON in the base directory, fills
 * the {db_name} placeholder and makes the section hold that entry, saving only when something
 * differs. Init guards it with a static flag, so it runs once per app domain.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Configuration;
using Newtonsoft.Json;
using FenteDex.Library.DataObjects.Config;

namespace FenteDex.Api
{
    public static class PreStart
    {
        /// <summary>
        /// Set by Init before the work runs and never reset.
        /// </summary>
        private static bool _initialized;

        /// <summary>
        /// Returns true on every path that returns; a missing file or an unreadable config ends in
        /// an exception instead.
        /// </summary>
        private static bool SetTenantDbcnnString()
        {
            var assembly = Assembly.GetExecutingAssembly();
            // Looked up in the application base directory, the same place WebApiApplication reads
            // its config from.
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appconfig.json");
            if (!File.Exists(path))
            {
                // Thrown rather than skipped, so startup fails when the config is absent.
                throw new Exception("Config file not found: " + path);
            }

            using (var sr = new StreamReader(path))
            {
                var appConfig = JsonConvert.DeserializeObject<AppConfig>(sr.ReadToEnd());
                appConfig.Version = assembly.GetName().Version.ToString();
                var config = WebConfigurationManager.OpenWebConfiguration(HttpRuntime.AppDomainAppVirtualPath);
                // Example: DbCnnString "Server=s;Database={db_name}" with DbName "vendas" yields
                // "Server=s;Database=vendas", and the entry is named after the tenant Id.
                var connectionStringObj = new ConnectionStringSettings
                {
                    ConnectionString = appConfig.Tenant.DbCnnString.Replace("{db_name}", appConfig.Tenant.DbName),
                    Name = appConfig.Tenant.Id,
                    ProviderName = appConfig.Tenant.DbCnnProvider
                };
                bool save = false;

                // we check to see if the connection string does not exists or has changed and rewrite it if necessary
                if (config.ConnectionStrings.ConnectionStrings.Count > 1)
                {
                    // More than one entry is cut to none, so the branch below adds the tenant
                    // entry alone.
                    config.ConnectionStrings.ConnectionStrings.Clear();
                }

                // With no entry the tenant one is added; with one, it is replaced only when its
                // string, name or provider differs.
                if (config.ConnectionStrings.ConnectionStrings.Count == 0)
                {
                    config.ConnectionStrings.ConnectionStrings.Add(connectionStringObj);
                    save = true;
                }
                else if (
                    (config.ConnectionStrings.ConnectionStrings[0].ConnectionString != connectionStringObj.ConnectionString) ||
                    (config.ConnectionStrings.ConnectionStrings[0].Name != connectionStringObj.Name) ||
                    (config.ConnectionStrings.ConnectionStrings[0].ProviderName != connectionStringObj.ProviderName))
                {
                    // Clear + Add em vez de [0] = ...: sob o Mono o indexador de ConnectionStringSettingsCollection falha.
                    config.ConnectionStrings.ConnectionStrings.Clear();
                    config.ConnectionStrings.ConnectionStrings.Add(connectionStringObj);
                    save = true;
                }

                // we check that there is no left over 'LocalSqlServer' connection string and remove it if it exists
                foreach (ConnectionStringSettings setting in config.ConnectionStrings.ConnectionStrings)
                {
                    // Any entry with this name is dropped and counts as a change that must be
                    // saved.
                    if (setting.Name == "LocalSqlServer")
                    {
                        config.ConnectionStrings.ConnectionStrings.Remove(setting);
                        save = true;
                    }
                };

                if (save)
                {
                    // web.config is written only when the section changed, so an unchanged config
                    // is not rewritten on each start.
                    config.Save();
                }
            }

            return true;
        }

        public static void Init()
        {
            if (_initialized)
                return;

            // Set before the call, so a later Init returns at once even if this first one threw.
            _initialized = true;
            SetTenantDbcnnString();
        }
    }
}
