namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System.Xml.Serialization;

    /// <summary>
    /// State part of the IBS totals; its fields are strings filled by the caller.
    /// </summary>
    public class gIBSUF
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
        [XmlElement("vIBSUF")]
        public string ValorTotal { get; set; }
    }
}
