/*
 * Per-item IS fields mapped to XML element names. Every value is kept as a string, including the
 * numeric ones, so parsing and number formatting are left to the code that fills or reads it.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class IS
    {
        [XmlElement("CSTIS")]
        public string CST { get; set; }

        [XmlElement("cClassTribIS")]
        public string ClasseTributaria { get; set; }

        [XmlElement("vBCIS")]
        public string BaseCalculo { get; set; }

        [XmlElement("pIS")]
        public string Aliquota { get; set; }

        [XmlElement("pISEspec")]
        public string AliquotaEspec { get; set; }

        [XmlElement("uTrib")]
        public string UnidadeMedida { get; set; }

        [XmlElement("qTrib")]
        public string Quantidade { get; set; }

        [XmlElement("vIS")]
        public string Valor { get; set; }
    }
}
