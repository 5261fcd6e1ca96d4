/*
 * Air mode. aereo is one of the BaseModalTransporte choices under infModal. It holds nMinu, nOCA
 * and dPrevAereo as strings, plus natCarga, tarifa and a list of peri entries. Each peri can carry
 * an infTotAP total with qTotProd and uniAP.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    [System.Serializable]
    public class aereo : BaseModalTransporte
    {
        public aereo()
        {

        }
        public string nMinu { get; set; }
        public string nOCA { get; set; }
        public string dPrevAereo { get; set; }

        [System.Xml.Serialization.XmlElement]
        public natCarga natCarga { get; set; }

        [System.Xml.Serialization.XmlElement]
        public tarifa tarifa { get; set; }

        /// <summary>
        /// A null list writes no peri element; otherwise each item becomes one peri element.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public List<peri> peri { get; set; }
    }

    [System.Serializable]
    public class natCarga
    {
        public string xDime { get; set; }
        /// <summary>
        /// XmlElement writes one cInfManu element per item, with no wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public List<string> cInfManu { get; set; }
    }

    [System.Serializable]
    public class infTotAP
    {
        public string qTotProd { get; set; }
        public string uniAP { get; set; }
    }

    [System.Serializable]
    public class peri
    {
        /// <summary>
        /// nONU and qTotEmb stay strings. infTotAP is an optional child, written only when set.
        /// </summary>
        public string nONU { get; set; }
        public string qTotEmb { get; set; }
        [System.Xml.Serialization.XmlElement]
        public infTotAP infTotAP { get; set; }
    }

    [System.Serializable]
    public class tarifa
    {
        /// <summary>
        /// tarifa holds CL, cTar and vTar as plain strings with no checks on their content.
        /// </summary>
        public string CL { get; set; }
        public string cTar { get; set; }
        public string vTar { get; set; }
    }
}
