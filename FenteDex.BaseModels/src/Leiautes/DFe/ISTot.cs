/*
 * Holds the IS total as a string, and its element name defaults to vIS.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;

    [Serializable]
    public class ISTot
    {
        public string vIS { get; set; }
    }
}
