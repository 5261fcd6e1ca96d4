/*
 * Pairs one fat group with a list of dup entries, written as repeated dup elements with no wrapper
 * element.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class cobr
    {
        public fat fat { get; set; }
        [System.Xml.Serialization.XmlElement("dup")]
        public List<dup> dup { get; set; }
    }
}
