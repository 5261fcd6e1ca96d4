/*
 * Maps the retCancNFe root element. versao comes from an attribute, infCanc from a child element,
 * and XmlRetorno is an XmlNode.
 */
using System;
using System.Xml;

namespace FenteDex.BaseModels.Leiautes.DFe.Retornos {
    [System.Xml.Serialization.XmlRootAttribute("retCancNFe", Namespace="http://www.portalfiscal.inf.br/nfe")]
    [Serializable]
    public class retCancNFe {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string versao {
            get;
            set;
        }
        
        public infCanc infCanc {
            get;
            set;
        }

        /// <summary>
        /// Typed as XmlNode here, while retAdmCscNFCe and retConsCad hold XmlRetorno as a string.
        /// </summary>
        public XmlNode XmlRetorno { get; set; }
    }
}
