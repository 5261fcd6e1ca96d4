namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System.Xml.Serialization;

    /// <summary>
    /// Same layout as gIBSUF except for the total element name, vIBSMun.
    /// </summary>
    public class gIBSMun
    {
        /// <summary>
        /// Somatório do item
        /// </summary>
        [XmlElement("vDif")]
        public string ValorDif { get; set; }

        /// <summary>
        /// Somatório do item
        /// </summary>
        [XmlElement("vDevTrib")]
        public string ValorDevolucao { get; set; }

        /// <summary>
        /// Somatório do item
        /// </summary>
        [XmlElement("vIBSMun")]
        public string ValorTotal { get; set; }
    }
}
