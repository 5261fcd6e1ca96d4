/*
 * Pairs a client id with a Monitor payload typed as object, which readers must cast.
 */
#region Using Directives


#endregion

namespace FenteDex.BaseModels.MessageQueue.Proxys.Monitor
{
    public class MonitorSync
    {
        #region Properties

        public string ClientId { get; set; }
        public object Monitor { get; set; }

        #endregion
    }
}
