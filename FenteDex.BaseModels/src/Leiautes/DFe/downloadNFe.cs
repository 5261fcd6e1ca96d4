/*
 * Root downloadNFe request whose constructor presets xServ, so callers fill only Versao, tpAmb,
 * CNPJ and chNFe.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot(ElementName = "downloadNFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class downloadNFe
    {
        #region Atributos

        [XmlAttribute("versao")]
        public string Versao { get; set; }

        public string tpAmb { get; set; }

        public string xServ { get; set; }

        public string CNPJ { get; set; }

        public string chNFe { get; set; }
        #endregion Atributos

        #region Construtor
        /// <summary>
        /// XmlSerializer also calls this parameterless constructor when reading, and an xServ value
        /// present in the XML then overwrites the preset.
        /// </summary>
        public downloadNFe()
        {
            xServ = "DOWNLOAD NFE";
        }
        #endregion
    }
}
