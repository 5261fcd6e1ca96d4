/*
 * Proxy object derived from EntityProxyBase. It carries a number, an int status, a protocol,
 * reason text and a success flag.
 */
using FenteDex.Library.BaseObjects;

namespace Evnobex.BaseModels.DocumentosFiscais.Proxy
{
    public class DFDetalheProcessamentoInutilizacao : EntityProxyBase
    {
        public string Motivo { get; set; }

        public string Numero { get; set; }

        public string Protocolo { get; set; }

        public int Status { get; set; }

        public bool Sucesso { get; set; }
    }
}
