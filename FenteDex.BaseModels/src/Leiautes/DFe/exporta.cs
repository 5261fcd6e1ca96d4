/*
 * Serializable class with five string properties: UFSaidaPais, UFEmbarq and three xLoc values.
 * Each stays null until assigned, and none is checked.
 */
using System;

namespace FenteDex.BaseModels.Leiautes.DFe {
    [Serializable]
    public class exporta {
        
        public string UFSaidaPais {
            get;set;
        }
        
        public string UFEmbarq {
            get;set;
        }

        public string xLocExporta {
            get;set;
        }
        public string xLocEmbarq {
            get;set;
        }
        public string xLocDespacho {
            get;set;
        }
    }
}
