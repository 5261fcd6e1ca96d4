/*
 * Shift shape: code, selection flag, name, optional start and end times, a nullable disabled flag,
 * and nozzle and group strings.
 */
using System;
using System.Web;

namespace FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy
{
    public class ProxyTurnos
    {
        public string Codigo { get; set; }

        public bool IsCheck { get; set; }

        public string Turno { get; set; }

        public DateTime? Hora_Final { get; set; }

        public DateTime? Hora_Inicial { get; set; }

        public bool? Desativado { get; set; }

        public string Bicos { get; set; }

        public string Grupos { get; set; }
    }
}
