namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Flag values are strings, and are written as set.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "consNFeDest", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class consNFeDest
    {
        #region Atributos

        [XmlAttribute("versao")]
        public string Versao { get; set; }

        /// <summary>
        /// Tipo de ambiente. 1-Produção; 2-Homologação
        /// </summary>
        public string tpAmb { get; set; }

        public string xServ { get; set; }

        public string CNPJ { get; set; }

        /// <summary>
        /// Indica se o destinatario desja saber as notas: 0-Todas; 1-Desprezar NF-es já manifestadas.
        /// </summary>
        public string indNFe { get; set; }

        /// <summary>
        /// Indica se o destinatário deseja baixar o XML: 0-Sem indicação; 1-Apenas o resumo. Baixar os demais XMLs
        /// </summary>
        public string indEmi { get; set; }

        /// <summary>
        /// Last NSU received; a later query continues from this value.
        /// </summary>
        [XmlElement("ultNSU")]
        public string ultNSU { get; set; }

        #endregion Atributos
    }
}
