namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System.Xml.Serialization;

    /// <summary>
    /// Unlike gIBS, the CBS totals have no state or municipal split, so deferral and return amounts
    /// sit directly here.
    /// </summary>
    public class gCBS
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
        [XmlElement("vCBS")]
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
