/*
 * Serializable class with two strings, nProc and indProc, both null until set.
 */
using System;

namespace FenteDex.BaseModels.Leiautes.DFe {
    [Serializable]
    public class procRef {
        public string nProc {
            get;set;
        }

        public string indProc {
            get;set;
        }

    }
}
