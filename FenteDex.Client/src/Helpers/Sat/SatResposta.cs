using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenteDex.BaseModels.Leiautes.CFe.Cancelamento;

namespace FenteDex.Client.Helpers.Sat
{
    /// <summary>
    /// A SAT answer: the fields of the returned text, separated by '|'. Field 1 is the return code.
    /// </summary>
    public class SatResposta
    {
        public SatResposta(string retorno, string comando, Encoding encoding)
        {
            Retorno = retorno;
            Comando = comando;
            Encoding = encoding;
            RetornoLst = (retorno ?? string.Empty).Split('|').ToList();
            CodigoDeRetorno = RetornoLst.Count > 1 && int.TryParse(RetornoLst[1], out var codigo) ? codigo : 0;
        }

        public string Retorno { get; }
        public string Comando { get; }
        public Encoding Encoding { get; }
        public List<string> RetornoLst { get; }
        public int CodigoDeRetorno { get; }
    }

    /// <summary>
    /// The cancellation a SAT returns: the CFe-Canc, its QR code text and its XML.
    /// </summary>
    public class RespostaCancelamento
    {
        public CFeCanc Cancelamento { get; set; }
        public string QRCode { get; set; }
        public string Xml { get; set; }
    }
}
