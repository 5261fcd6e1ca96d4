/*
 * Serializable wrapper around one string, nLacre. vol holds a list of these.
 */
using System;

namespace FenteDex.BaseModels.Leiautes.DFe
{
    [Serializable]
    public class lacres
    {
        public string nLacre
        {
            get;set;
        }
    }
}
