/*
 * Event detail body. Versao is the versao attribute, the text fields are child elements, and
 * Pagamentos is written as repeated detPag elements without a wrapper. A field left null produces
 * no element.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [Serializable]
    public class detEvento
    {
        #region Atributos

        [XmlAttribute("versao")]
        public string Versao { get; set; }

        public string descEvento { get; set; }

        public string verAplic { get; set; }

        public string nProt { get; set; }

        public string nProtEvento { get; set; }

        public string xJust { get; set; }

        public string xCorrecao { get; set; }

        public string xCondUso { get; set; }

        [XmlElement("detPag")]
        public List<detPagEvento> Pagamentos { get; set; }

        #endregion Atributos
    }
}
