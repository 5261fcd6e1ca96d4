/*
 * Maps the retConsCad root element in the nfe namespace. versao comes from an attribute and
 * infCons from a child element.
 */
using System;
using System.Xml;

namespace FenteDex.BaseModels.Leiautes.DFe.Retornos
{
    [System.Xml.Serialization.XmlRootAttribute("retConsCad", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [Serializable]
    public class retConsCad
    {

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string versao
        {
            get;
            set;
        }

        public infCons infCons
        {
            get;
            set;
        }

        /// <summary>
        /// A plain string here, unlike the XmlNode XmlRetorno in retCancNFe.
        /// </summary>
        public string XmlRetorno { get; set; }
    }


}
