/*
 * Root admCscNFCe request. Versao is written as the versao attribute, the other strings are
 * written as child elements of the same name, and DadosCsc nests a further group.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot(ElementName = "admCscNFCe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class admCscNFCe
    {
        #region Atributos

        [XmlAttribute("versao")]
        public string Versao { get; set; }

        public string tpAmb { get; set; }

        public string indOp { get; set; }

        public string raizCNPJ { get; set; }

        public DadosCsc DadosCsc { get; set; }
        #endregion Atributos
    }

    /// <summary>
    /// Nested group written inside admCscNFCe, with idCsc and codigoCsc as string child elements.
    /// </summary>
    [Serializable]
    public class DadosCsc
    {
        #region Atributos

        public string idCsc { get; set; }

        public string codigoCsc { get; set; }
        #endregion Atributos
    }
}
