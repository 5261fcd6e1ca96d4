/*
 * Wraps a single chNFe string, serialized as an element of that name.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;

    [Serializable]
    public class consChNFe
    {
        public string chNFe { get; set; }
    }
}
