using System.Data.Entity.Migrations;

namespace FenteDex.EFModel.Migrations
{
    /// <summary>
    /// Migrações do ModelDb: o esquema segue o modelo (migrações automáticas).
    /// </summary>
    public sealed class Configuration : DbMigrationsConfiguration<ModelDb>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = true;
        }
    }
}
