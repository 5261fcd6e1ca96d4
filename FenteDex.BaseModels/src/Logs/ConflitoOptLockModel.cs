using System;

namespace FenteDex.BaseModels.Logs
{
    /// <summary>
    /// Conflito de concorrência otimista registrado em sis03_conflitooptlock, enviado ao serviço de logs.
    /// </summary>
    public class ConflitoOptLockModel
    {
        public long Id { get; set; }
        public DateTime DataHora { get; set; }
        public string Objeto { get; set; }
        public string Eventos { get; set; }
        public string Faults { get; set; }
        public string MatchKey { get; set; }
    }
}
