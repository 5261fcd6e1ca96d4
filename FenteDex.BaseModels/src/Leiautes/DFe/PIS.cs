/*
 * Holds four optional PIS_Base groups and collects whichever are set into a list, so callers can
 * handle them without checking each property.
 */
using System;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Leiautes.DFe {
    [Serializable]
    public class PIS {
        
        public PIS_Base PISAliq {
            get;
            set;
        }

        public PIS_Base PISQtde {
            get;
            set;
        }

        public PIS_Base PISNT {
            get;
            set;
        }

        public PIS_Base PISOutr {
            get;
            set;
        }

        /// <summary>
        /// Builds a new list on each call, in the order PISAliq, PISQtde, PISNT, PISOutr. If none
        /// is set, it returns an empty list, not null.
        /// </summary>
        public List<PIS_Base> PISList()
        {
            List<PIS_Base> listaPis = new List<PIS_Base>();
            if (PISAliq != null)
                listaPis.Add(PISAliq);
            if (PISQtde != null)
                listaPis.Add(PISQtde);
            if (PISNT != null)
                listaPis.Add(PISNT);
            if (PISOutr != null)
                listaPis.Add(PISOutr);

            return listaPis;
        }
    }


}
