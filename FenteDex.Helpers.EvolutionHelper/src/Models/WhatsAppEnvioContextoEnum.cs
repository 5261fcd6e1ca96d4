/*
 * Lists the send types. Each Description becomes the context's Origem text and the lowercase word
 * in the introduction message.
 */
using System.ComponentModel;

namespace FenteDex.Helpers.EvolutionHelper.Models
{
    public enum WhatsAppEnvioContextoEnum
    {
        [Description("Caixa")]
        RelatorioCaixa,

        [Description("DFe")]
        DFe,

        [Description("Venda")]
        Venda,
    }
}
