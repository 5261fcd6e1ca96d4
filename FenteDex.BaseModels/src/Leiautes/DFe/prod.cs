namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [Serializable]
    public class prod
    {
        public string cProd { get; set; }
        public string cEAN { get; set; }
        public string xProd { get; set; }
        public string NCM { get; set; }
        public string CEST { get; set; }
        public string cBenef { get; set; }
        public string CFOP { get; set; }
        public string uCom { get; set; }
        /// <summary>
        /// Quantities and values are strings, so the decimal separator and places written are
        /// exactly what the caller sets.
        /// </summary>
        public string qCom { get; set; }
        public string vUnCom { get; set; }
        public string vProd { get; set; }
        public string cEANTrib { get; set; }
        public string uTrib { get; set; }
        public string qTrib { get; set; }
        public string vUnTrib { get; set; }
        public string vFrete { get; set; }
        public string vSeg { get; set; }
        public string vDesc { get; set; }
        public string vOutro { get; set; }
        public string indTot { get; set; }

        /// <summary>
        /// When comb is null no comb element is written.
        /// </summary>
        public comb comb { get; set; }
    }

    /// <summary>
    /// Fuel detail of an item; the pump meter readings go in encerrante.
    /// </summary>
    [Serializable]
    public class comb
    {
        public string cProdANP { get; set; }
        public string descANP { get; set; }
        public string UFCons { get; set; }
        public encerrante encerrante { get; set; }
        public string pBio { get; set; }

        /// <summary>
        /// Unwrapped list: each origComb repeats directly inside comb.
        /// </summary>
        [XmlElement("origComb")]
        public List<origComb> origComb { get; set; }
    }

    [Serializable]
    public class encerrante
    {
        public string nBico { get; set; }
        public string nBomba { get; set; }
        public string nTanque { get; set; }
        /// <summary>
        /// Meter readings are kept as text, and nothing here checks that vEncFin is at least
        /// vEncIni.
        /// </summary>
        public string vEncIni { get; set; }
        public string vEncFin { get; set; }
    }
}
