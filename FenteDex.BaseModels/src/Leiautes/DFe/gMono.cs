namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System.Xml.Serialization;

    /// <summary>
    /// Monophasic totals: own, retained and previously retained amounts, each kept separately for
    /// IBS and CBS.
    /// </summary>
    public class gMono
    {
        /// <summary>
        /// Somatório do item
        /// </summary>
        [XmlElement("vIBSMono")]
        public string ValorIBS { get; set; }

        /// <summary>
        /// Somatório do item
        /// </summary>
        [XmlElement("vCBSMono")]
        public string ValorCBS { get; set; }

        /// <summary>
        /// Somatório do item
        /// </summary>
        [XmlElement("vIBSMonoReten")]
        public string ValorIBSRetencao { get; set; }

        /// <summary>
        /// Somatório do item
        /// </summary>
        [XmlElement("vCBSMonoReten")]
        public string ValorCBSRetencao { get; set; }

        /// <summary>
        /// Somatório do item
        /// </summary>
        [XmlElement("vIBSMonoRet")]
        public string ValorIBSRetidoAnt { get; set; }

        /// <summary>
        /// Somatório do item
        /// </summary>
        [XmlElement("vCBSMonoRet")]
        public string ValorCBSRetidoAnt { get; set; }
    }
}
