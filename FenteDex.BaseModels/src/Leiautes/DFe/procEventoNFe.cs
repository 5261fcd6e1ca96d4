using System;
using FenteDex.BaseModels.Leiautes.DFe.Retornos;

namespace FenteDex.BaseModels.Leiautes.DFe {
    [System.Xml.Serialization.XmlRootAttribute("procEventoNFe", Namespace="http://www.portalfiscal.inf.br/nfe")]
    [Serializable]
    public class procEventoNFe {
        /// <summary>
        /// The element name is set explicitly, so the element read and written is
        /// evento, not Evento.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("evento")]
        public evento Evento {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElementAttribute()]
        public retEvento retEvento {
            get;
            set;
        }       
    }
}
