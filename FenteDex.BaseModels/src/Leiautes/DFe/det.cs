/*
 * One item of the document. prod, imposto and impostoDevol are serialized child groups, and nItem
 * is an attribute. The Ibpt key and the three decimal Ibpt values are marked XmlIgnore, so they
 * never appear in the XML.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using Newtonsoft.Json;
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class det
    {
        #region Atributos

        public prod prod { get; set; }

        public imposto imposto { get; set; }

        public impostoDevol impostoDevol { get; set; }

        public string infAdProd { get; set; }

        [XmlIgnore]
        public string ChaveIbpt { get; set; }

        [XmlIgnore]
        public decimal ValorIbptEstadual { get; set; }

        [XmlIgnore]
        public decimal ValorIbptFederal { get; set; }

        [XmlIgnore]
        public decimal ValorIbptMunicipal { get; set; }

        public string vItem { get; set; }

        [XmlAttribute]
        public string nItem { get; set; }

        #endregion Atributos
    }
}
