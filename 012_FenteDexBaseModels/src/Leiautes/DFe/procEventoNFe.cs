using System;
using FenteDex.BaseModels.Leiautes.DFe.Retornos;

namespace FenteDex.BaseModels.Leiautes.DFe {
    [System.Xml.Serialization.XmlRootAttribute("procEventoNFe", Namespace="http://www.portalfiscal.inf.br/nfe")]
    [Serializable]
    public class procEventoNFe {
        /// <summary>
        /// The property name Evento sets the element name, so the element read and written is
        /// Evento, not evento.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute]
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
