/*
 * Root nfeProc pairs one NFe with lists of protNFe and procEventoNFe, each list written as
 * repeated elements with no wrapper.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot("nfeProc", Namespace = "http://www.portalfiscal.inf.br/nfe")]
    public class nfeProc
    {
        #region Atributos

        [XmlAttribute]
        public string versao;

        /// <summary>
        /// NFe starts non-null after construction. Protocolo and Eventos start null, so adding to
        /// them throws until the caller allocates the lists.
        /// </summary>
        public nfeProc()
        {
            this.NFe = new NFe();
        }

        [XmlElement("NFe", Namespace = "http://www.portalfiscal.inf.br/nfe")]
        public NFe NFe { get; set; }

        [XmlElement("protNFe")]
        public List<protNFe> Protocolo { get; set; }

        [XmlElement("procEventoNFe")]
        public List<procEventoNFe> Eventos { get; set; }
        #endregion Atributos
    }
}
