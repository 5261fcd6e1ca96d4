/*
 * Root cancNFe request. The public versao field is written as an attribute, and infCanc is the
 * single child element.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot("cancNFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class cancNFe
    {
        #region Atributos

        [XmlAttribute]
        public string versao;

        public infCanc infCanc { get; set; }

        #endregion Atributos
    }
}
