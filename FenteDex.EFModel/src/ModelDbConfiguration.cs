using System.Data.Entity;
using System.Data.Entity.SqlServer;

namespace FenteDex.EFModel
{
    /// <summary>
    /// Configuração EF6 do ModelDb: provedor SQL Server e conexões pelo tenant da sessão.
    /// </summary>
    public class ModelDbConfiguration : DbConfiguration
    {
        public ModelDbConfiguration()
        {
            SetProviderServices(SqlProviderServices.ProviderInvariantName, SqlProviderServices.Instance);
            SetDefaultConnectionFactory(new ModelDbConnectionFactory());
        }
    }
}
