/*
 * Serializable pair of strings, CNPJ and idCadIntTran, both null until set.
 */
using System;

namespace FenteDex.BaseModels.Leiautes.DFe {
    [Serializable]
    public class infIntermed {
        
        public string CNPJ {
            get;set;
        }
        
        public string idCadIntTran {
            get;set;
        }
    }
}
