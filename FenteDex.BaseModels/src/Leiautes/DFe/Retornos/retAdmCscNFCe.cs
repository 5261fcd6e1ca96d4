/*
 * Maps the retAdmCscNFCe root element in the portalfiscal nfe namespace onto string properties and
 * a list of DadosCsc entries. versao is read from an attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace FenteDex.BaseModels.Leiautes.DFe.Retornos
{
    [System.Xml.Serialization.XmlRootAttribute("retAdmCscNFCe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    [Serializable]
    public class retAdmCscNFCe
    {
        public retAdmCscNFCe()
        {
            // Starts dadosCsc empty, so callers can iterate or add without a null check. Each
            // dadosCsc element becomes one list item.
            this.dadosCsc = new List<DadosCsc>();           
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string versao { get; set; }


        public string tpAmb { get; set; }

        public string indOp { get; set; }

        public string cStat { get; set; }

        public string xMotivo { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("dadosCsc")]
        public List<DadosCsc> dadosCsc { get; set; }

        public string XmlRetorno { get; set; }
    }     
}
