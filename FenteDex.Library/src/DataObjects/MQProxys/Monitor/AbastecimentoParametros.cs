/*
 * Filter parameters with all-lowercase property names: a DateTime range, a monitor id held as a
 * string and a type string.
 */
using System;

namespace FenteDex.Library.DataObjects.MQProxys.Monitor
{
    public class AbastecimentoParametros
    {
        public DateTime datainicial { get; set; }
        public DateTime datafinal { get; set; }
        public string monitorid { get; set; }
        public string tipo { get; set; }
    }
}
