/*
 * Serializable class that holds one string property, vIPIDevol.
 */
using System;

namespace FenteDex.BaseModels.Leiautes.DFe {
    [Serializable]
    public class IPIDevol {
        
        public string vIPIDevol {
            get;set;
        }
    }


}
