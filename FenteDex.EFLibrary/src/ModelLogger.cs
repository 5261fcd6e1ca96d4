#if NETFRAMEWORK
using NLog;
using NLog.Targets;
using System.Data.Entity.Migrations.Infrastructure;

namespace FenteDex.EFLibrary
{
    /// <summary>
    /// Routes every Entity Framework migration message to the console, so Info, Verbose and Warning
    /// output all look the same.
    /// </summary>
    public class ModelLogger : MigrationsLogger
    {
        #region[Métodos de Log]

        public override void Info(string message)
        {
            System.Console.WriteLine(message);
        }

        public override void Verbose(string message)
        {
            System.Console.WriteLine(message);
        }

        public override void Warning(string message)
        {
            System.Console.WriteLine(message);
        }

        #endregion
    }
}
#endif
