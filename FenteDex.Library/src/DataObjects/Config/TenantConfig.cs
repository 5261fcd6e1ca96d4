/*
 * Tenant section of AppConfig. Its Id is what SessionInfo returns as both CnnStrName and Host,
 * beside the database, queue and integration settings.
 */
namespace FenteDex.Library.DataObjects.Config
{
    public class TenantConfig
    {
        public string Id { get; set; }
        public string DbCnnProvider { get; set; }
        public string DbCnnString { get; set; }
        public string DbName { get; set; }
        public string DbNameHfr { get; set; }
        public bool Homologacao { get; set; }
        public string UrlMq { get; set; }
        public IntegracaoConfig IntegracaoConfig { get; set; }
    }
}
