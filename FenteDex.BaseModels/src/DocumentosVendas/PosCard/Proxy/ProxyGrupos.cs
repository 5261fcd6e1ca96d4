/*
 * Group shape holding shifts both as one string and as an array; nothing here keeps them in step.
 */
using System.Web;

namespace FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy
{
    public class ProxyGrupos
    {
        public int Codigo { get; set; }

        public string Descrição { get; set; }

        public string MultiCaixa_Turnos { get; set; }
        
        public string[] listTurnos { get; set; }

    }
}
