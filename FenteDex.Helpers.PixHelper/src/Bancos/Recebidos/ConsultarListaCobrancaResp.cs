/*
 * Holds a charge list response: Cobranca entries, a Parametro object and received Pix entries,
 * each marked Required.
 */
using FenteDex.Helpers.PixHelper.Bancos.ObjCommons;
using System.ComponentModel.DataAnnotations;

namespace FenteDex.Helpers.PixHelper.Bancos.Recebidos
{
    public class ConsultarListaCobrancaResp
    {
        [Required]
        public Cobranca[] cob { get; set; }

        [Required]
        public Parametro parametros { get; set; }

        [Required]
        public PixRecebido[] pix { get; set; }
    }
}
