/*
 * Root application settings object that nests the client, tenant and portal sections beside an app
 * id, a version and two flags. SessionInfo reads Tenant.Id from it.
 */
using System;

namespace FenteDex.Library.DataObjects.Config
{
    public class AppConfig
    {
        public string AppId { get; set; }
        public ClienteConfig Cliente { get; set; }
        public bool ModoTeste { get; set; }
        public TenantConfig Tenant { get; set; }
        public bool UseHangFire { get; set; }
        public string Version { get; set; }
        public PortalConfig Portal { get; set; }
    }
}
