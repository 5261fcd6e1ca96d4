/*
 * Maps an item's IBS/CBS block to XML through XmlSerializer attributes, so property names differ
 * from the element names they read and write, and nested groups appear only when set.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    [Serializable]
    public class IBSCBS
    {
        [XmlElement("CST")]
        public string CST { get; set; }

        [XmlElement("cClassTrib")]
        public string ClasseTributaria { get; set; }

        [XmlElement("gIBSCBS")]
        public grupoIBSCBS IBS_CBS { get; set; }

        [XmlElement("gIBSCBSMono")]
        public grupoIBSCBSMono IBS_CBS_Mono { get; set; }

        [XmlElement("gTransfCred")]
        public grupoTransfCredito TransfCredito { get; set; }
    }
}
