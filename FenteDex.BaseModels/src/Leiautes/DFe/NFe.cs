namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Child elements are written in the portalfiscal NF-e namespace declared on this root.
    /// </summary>
    [Serializable]
    [XmlRoot("NFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class NFe
    {
        #region Atributos

        /// <summary>
        /// The pre-created infNFe lets callers fill fields without a null check. XmlSerializer
        /// keeps this empty instance when the element is absent.
        /// </summary>
        public NFe()
        {
            this.infNFe = new infNFe();
        }

        public infNFe infNFe { get; set; }

        /// <summary>
        /// Left null unless set, so the element is omitted when serialized.
        /// </summary>
        public infNFeSupl infNFeSupl { get; set; }

        #endregion Atributos
    }

    /// <summary>
    /// Groups in the order of the NF-e 4.00 layout; det repeats with no wrapper.
    /// </summary>
    [Serializable]
    public class infNFe
    {
        #region Atributos

        [XmlAttribute]
        public string versao { get; set; }

        [XmlAttribute]
        public string Id { get; set; }

        public ide ide { get; set; }

        public emit emit { get; set; }

        public dest dest { get; set; }

        [XmlElement("det")]
        public List<det> det { get; set; }

        public total total { get; set; }

        public transp transp { get; set; }

        public cobr cobr { get; set; }

        public pag pag { get; set; }

        public infAdic infAdic { get; set; }

        public compra compra { get; set; }

        public infRespTec infRespTec { get; set; }

        #endregion Atributos
    }
}
