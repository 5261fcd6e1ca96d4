/*
 * Holds indImport, cUFOrig and pOrig as strings, written as child elements of the same names.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;

    [Serializable]
    public class origComb
    {
        public string indImport { get; set; }

        public string cUFOrig { get; set; }

        public string pOrig { get; set; }
    }
}
