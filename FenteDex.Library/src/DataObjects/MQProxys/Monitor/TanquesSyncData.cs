/*
 * One entry in TanquesSync.Tanques: a Guid Id, a Desativado flag, and description, monitor code
 * and tank number strings.
 */
using System;

namespace FenteDex.Library.DataObjects.MQProxys.Monitor
{
    public class TanquesSyncData
    {
        public Guid Id { get; set; }

        public bool Desativado { get; set; }

        public string Descricao { get; set; }

        public string CodigoMonitor { get; set; }

        public string NumeroTanque { get; set; }
    }
}
