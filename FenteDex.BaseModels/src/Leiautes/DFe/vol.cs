/*
 * Serializable class with six string properties plus a list of lacres. Counts and weights such as
 * qVol and pesoL stay strings, so nothing is parsed here.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.DFe {
    [Serializable]
    public class vol {
        public string qVol {
            get;set;
        }

        public string esp {
            get;set;
        }

        public string marca {
            get;set;
        }

        public string nVol {
            get;set;
        }

        public string pesoL {
            get;set;
        }

        public string pesoB {
            get;set;
        }

        /// <summary>
        /// XmlElement writes one lacres element per seal, with no wrapping element.
        /// </summary>
        [XmlElement("lacres")]
        public List<lacres> lacres {
            // No constructor creates this list, so it is null until assigned. A null list writes
            // no lacres elements.
            get;set;
        }
    }
}
