/*
 * Pairs a client id string with Monitor typed as object, so any payload shape fits and readers
 * must cast it.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor
{
    public class MonitorSync
    {
        public string ClienteId { get; set; }
        public object Monitor { get; set; }
    }
}
