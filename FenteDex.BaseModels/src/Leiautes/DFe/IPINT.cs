/*
 * Serializable class carrying a single string, CST, with no validation or defaults.
 */
using System;

namespace FenteDex.BaseModels.Leiautes.DFe {
    [Serializable]
    public class IPINT {
        
        public string CST {
            get;set;
        }
    }


}
