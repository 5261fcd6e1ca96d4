/*
 * Wraps a single NSU string, serialized as an element of that name.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;

    [Serializable]
    public class consNSU
    {
        public string NSU { get; set; }
    }
}
