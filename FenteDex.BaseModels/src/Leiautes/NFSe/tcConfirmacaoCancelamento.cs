/*
 * Carries an Id attribute, DataHora as unparsed text, and a tcPedidoCancelamento under Pedido.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcConfirmacaoCancelamento
    {
        [XmlAttribute]
        public string Id { get; set; }

        public string DataHora { get; set; }

        public tcPedidoCancelamento Pedido { get; set; }
    }
}
