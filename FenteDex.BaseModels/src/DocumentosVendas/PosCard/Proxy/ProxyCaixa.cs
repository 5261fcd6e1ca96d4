/*
 * Cash register shape: code, shift, multi-register nozzle and group strings, optional opening date
 * and time, a cashier flag and an error message.
 */
using System;
using System.Web;

namespace FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy
{
    public class ProxyCaixa
    {
        public int Codigo { get; set; }

        public string Turno { get; set; }

        public string Multicaixa_Bicos { get; set; }

        public string Multicaixa_Grupos { get; set; }

        public DateTime? Data_Abertura { get; set; }

        public DateTime? Hora_Abertura { get; set; }

        public bool IsCaixeiro { get; set; }

        public string MensagemErro { get; set; }
    }
}
