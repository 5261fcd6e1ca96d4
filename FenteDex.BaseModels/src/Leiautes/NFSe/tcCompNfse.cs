/*
 * Groups one Nfse with NfseCancelamento and NfseSubstituicao lists, whose items appear as repeated
 * sibling elements with no wrapping list element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcCompNfse
    {
        public tcNfse Nfse { get; set; }

        [XmlElement("NfseCancelamento")]
        public List<tcCancelamentoNfse> NfseCancelamento { get; set; }

        [XmlElement("NfseSubstituicao")]
        public List<tcSubstituicaoNfse> NfseSubstituicao { get; set; }
    }
}
