/*
 * Groups a list of detPag entries with a vTroco string. detPag stays null, since no constructor
 * creates it.
 */
using System;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Leiautes.DFe {
    [Serializable]
    public class pag {
        
        [System.Xml.Serialization.XmlElementAttribute]
        public List<detPag> detPag {
            get;set;
        }

        public string vTroco {
            get;set;
        }
    }



}
