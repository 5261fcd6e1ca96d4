/*
 * Pairs a versao attribute with a Confirmacao element and a Signature written as plain text.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcCancelamentoNfse
    {
        [XmlAttribute]
        public string versao { get; set; }

        public tcConfirmacaoCancelamento Confirmacao { get; set; }

        public string Signature { get; set; }
    }
}
