/*
 * Same shape as obsCont: the strings xCampo and xTexto, each null until assigned.
 */
using System;

namespace FenteDex.BaseModels.Leiautes.DFe {
    [Serializable]
    public class obsFisco {
        public string xCampo {
            get;set;
        }
        public string xTexto {
            get;set;
        }
    }
}
