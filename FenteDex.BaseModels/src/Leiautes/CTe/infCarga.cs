/*
 * Cargo description for the CTe. infCarga holds vCarga, proPred, xOutCat, vCargaAverb and a list
 * of infQ entries. infUnidTransp and infUnidCarga describe transport units and the cargo units
 * inside them, each with its own seals as lacreCarga items. Amounts such as qCarga and qtdRat stay
 * strings, so any number formatting happens before values are set.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using FenteDex.Library;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    [System.Serializable]
    public class infCarga
    {
        public string vCarga { get; set; }

        public string proPred { get; set; }

        public string xOutCat { get; set; }

        [System.Xml.Serialization.XmlElement]
        public List<infQ> infQ { get; set; }

        public string vCargaAverb { get; set; }
    }

    [System.Serializable]
    public class infQ
    {
        public string cUnid { get; set; }
        public string tpMed { get; set; }
        public string qCarga { get; set; }
    }

    [System.Serializable]
    public class infUnidCarga
    {

        public string tpUnidCarga { get; set; }

        public string idUnidCarga { get; set; }

        /// <summary>
        /// Seals of this cargo unit are written as lacUnidCarga elements, one per item, each with
        /// its nLacre value inside.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public List<lacreCarga> lacUnidCarga { get; set; }

        public string qtdRat { get; set; }

    }

    [System.Serializable]
    public class infUnidTransp
    {
        public string tpUnidTransp { get; set; }

        public string idUnidTransp { get; set; }

        [System.Xml.Serialization.XmlElement]
        public List<lacreCarga> lacUnidTransp { get; set; }

        /// <summary>
        /// Nests cargo units inside a transport unit, so a holder such as infNFe can list units at
        /// both levels.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public List<infUnidCarga> infUnidCarga { get; set; }

        public string qtdRat { get; set; }
    }

    [System.Serializable]
    public class lacreCarga
    {
        public string nLacre { get; set; }

    }
}
