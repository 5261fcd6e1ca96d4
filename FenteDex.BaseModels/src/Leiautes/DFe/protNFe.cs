/*
 * Maps the protNFe root element. versao is a public field read as an attribute, and infProt is a
 * child element.
 */
using System;

namespace FenteDex.BaseModels.Leiautes.DFe
{
    [System.Xml.Serialization.XmlRootAttribute("protNFe", Namespace="http://www.portalfiscal.inf.br/nfe")]
    [Serializable]
    public class protNFe {
		
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string versao;
		
		public infProt infProt {
			get;set;
		}		
	}
}
