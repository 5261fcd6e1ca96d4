/*
 * Groups safra, forDia and deduc, and maps referencia to the element ref, which C# reserves as a
 * keyword.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class cana
    {
        public string safra { get; set; }

        [XmlElement("ref")]
        public string referencia { get; set; }

        public forDia forDia { get; set; }

        public deduc deduc { get; set; }
    }
}
