namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System.Xml.Serialization;

    /// <summary>
    /// The amounts are strings holding item sums; nothing here checks that the UF and municipal
    /// parts add up to Valor.
    /// </summary>
    public class gIBS
    {
        [XmlElement("gIBSUF")]
        public gIBSUF IBSUF { get; set; }

        [XmlElement("gIBSMun")]
        public gIBSMun IBSMunicipio { get; set; }

        /// <summary>
        /// Somatório do item
        /// </summary>
        [XmlElement("vIBS")]
        public string Valor { get; set; }

        /// <summary>
        /// Somatório do item
        /// </summary>
        [XmlElement("vCredPres")]
        public string CredPresumido { get; set; }

        /// <summary>
        /// Somatório do item
        /// </summary>
        [XmlElement("vCredPresCondSus")]
        public string CredPresumidoCondSus { get; set; }
    }
}
