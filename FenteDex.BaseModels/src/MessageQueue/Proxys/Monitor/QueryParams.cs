/*
 * Filter values for a monitor query. The dates are DateTime, but the times and every id are
 * strings, so callers must agree on their text format.
 */
#region Using Directives

using System;

#endregion

namespace FenteDex.BaseModels.MessageQueue.Proxys.Monitor
{
    public class QueryParams
    {
        #region Properties

        public string BicoId { get; set; }

        public DateTime DataInicial { get; set; }

        public DateTime DataFinal { get; set; }

        public string HorarioInicial { get; set; }

        public string HorarioFinal { get; set; }

        public string MonitorId { get; set; }

        public string OperadorId { get; set; }

        public string Tipo { get; set; }

        public string VinculoInfo { get; set; }

        #endregion

    }
}
