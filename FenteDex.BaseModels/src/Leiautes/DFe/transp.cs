namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// XmlSerializer writes these properties in declaration order, so moving one changes the order
    /// of elements in transp.
    /// </summary>
    [Serializable]
    public class transp
    {
        public string modFrete { get; set; }
        public transporta transporta { get; set; }
        public veicTransp veicTransp { get; set; }

        /// <summary>
        /// XmlElement on a list writes one vol element per item with no wrapping element, and a
        /// null list writes no vol at all.
        /// </summary>
        [XmlElement("vol")]
        public List<vol> vol { get; set; }
    }

    [Serializable]
    public class transporta
    {
        public string CNPJ { get; set; }
        public string CPF { get; set; }
        public string xNome { get; set; }
        public string IE { get; set; }
        public string xEnder { get; set; }
        public string xMun { get; set; }
        public string UF { get; set; }
    }

    [Serializable]
    public class veicTransp
    {
        public string placa { get; set; }
        public string UF { get; set; }
        public string RNTC { get; set; }
    }
}
