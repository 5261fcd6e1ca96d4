/*
 * Waterway mode. aquav is one of the BaseModalTransporte choices under infModal and holds vessel
 * strings plus lists of balsa and detCont entries. Each detCont lists its seals and can hold an
 * infDoc with the documents carried in it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CTe
{
    [System.Serializable]
    public class aquav : BaseModalTransporte
    {

        public aquav()
        {

        }

        public string vPrest { get; set; }
        public string vAFRMM { get; set; }
        public string xNavio { get; set; }

        [System.Xml.Serialization.XmlElement]
        public List<balsa> balsa { get; set; }

        public string nViag { get; set; }

        public string direc { get; set; }

        public string irin { get; set; }

        [System.Xml.Serialization.XmlElement]
        public List<detCont> detCont { get; set; }
    }

    [System.Serializable]
    public class balsa
    {
        public string xBalsa { get; set; }
    }

    [System.Serializable]
    public class detCont
    {
        public string nCont { get; set; }

        /// <summary>
        /// The property is named lacre, so each seal is written as a lacre element. Its type is
        /// lacreCarga, the same type used for cargo-unit seals.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public List<lacreCarga> lacre { get; set; }

        [System.Xml.Serialization.XmlElement]
        public infDoc infDoc { get; set; }
    }
}
