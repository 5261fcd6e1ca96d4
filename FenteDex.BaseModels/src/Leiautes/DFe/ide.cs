namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [Serializable]
    public class ide
    {
        #region Atributos

        /// <summary>
        /// All fields are strings, so codes such as cUF and cNF keep their leading zeros exactly as
        /// set.
        /// </summary>
        public string cUF { get; set; }
        public string cNF { get; set; }
        public string natOp { get; set; }
        public string mod { get; set; }
        public string serie { get; set; }
        public string nNF { get; set; }
        public string dhEmi { get; set; }
        public string dhSaiEnt { get; set; }
        public string tpNF { get; set; }
        public string idDest { get; set; }
        public string cMunFG { get; set; }
        public string tpImp { get; set; }
        public string tpEmis { get; set; }
        public string cDV { get; set; }
        public string tpAmb { get; set; }
        public string finNFe { get; set; }
        public string indFinal { get; set; }
        public string indPres { get; set; }
        public string procEmi { get; set; }
        public string verProc { get; set; }
        /// <summary>
        /// Null values are not written, so these two appear only when set.
        /// </summary>
        public string dhCont { get; set; }
        public string xJust { get; set; }

        /// <summary>
        /// Unwrapped list: each referenced document is its own NFref element inside ide.
        /// </summary>
        [XmlElement("NFref")]
        public List<NFref> NFref { get; set; }

        #endregion Atributos
    }

    /// <summary>
    /// One referenced document per NFref; only one of the choices is set.
    /// </summary>
    [Serializable]
    public class NFref
    {
        /// <summary>
        /// Null choices are not written; setting more than one writes all of them.
        /// </summary>
        public string refNFe { get; set; }
        public refNF refNF { get; set; }
        public refNFP refNFP { get; set; }
        public refECF refECF { get; set; }
    }

    /// <summary>
    /// Referenced paper invoice (model 1/1A/02).
    /// </summary>
    [Serializable]
    public class refNF
    {
        /// <summary>
        /// refNF and refNFP both map their number to an nNF element, each inside its own parent.
        /// </summary>
        public string nNF { get; set; }
    }

    /// <summary>
    /// Referenced rural producer invoice.
    /// </summary>
    [Serializable]
    public class refNFP
    {
        public string nNF { get; set; }
    }
}
