using System;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Leiautes.DFe {
    [Serializable]
    public class vol {
        /// <summary>
        /// All volume values are strings, so numeric formatting is left to whoever fills them.
        /// </summary>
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
        /// Without XmlElement this list serializes inside a wrapping lacres element holding one
        /// child element per seal.
        /// </summary>
        public List<lacres> lacres {
            get;set;
        }
    }
}
