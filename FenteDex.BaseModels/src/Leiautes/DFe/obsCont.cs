/*
 * Serializable pair of strings, xCampo and xTexto, with no defaults or checks.
 */
using System;

namespace FenteDex.BaseModels.Leiautes.DFe {
    [Serializable]
    public class obsCont {
        public string xCampo {
            get;set;
        }

        public string xTexto {
            get;set;
        }
    }
}
