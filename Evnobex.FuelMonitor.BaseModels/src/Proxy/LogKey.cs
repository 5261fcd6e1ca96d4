/*
 * Holds a process-wide Secret read from the Jwt:Key configuration entry. It stays null until
 * Initialize runs, is null if that key is absent, and a later call replaces it.
 */
using FenteDex.Library.BaseObjects;
using Microsoft.Extensions.Configuration;

namespace Evnobex.FuelMonitor.BaseModels.Proxy
{
    public static class LogKey
    {
        public static string Secret { get; private set; }

        public static void Initialize(IConfiguration configuration)
        {
            Secret = configuration["Jwt:Key"]; 
        }
    }
}
