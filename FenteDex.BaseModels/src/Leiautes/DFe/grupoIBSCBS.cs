/*
 * Main IBS/CBS item group. vBC and vIBS are strings, while gIBSUF, gIBSMun, gCBS, gTribRegular,
 * gIBSCredPres, gCBSCredPres and gTribCompraGov are nested groups that appear only when set.
 */
namespace FenteDex.BaseModels.Leiautes.DFe
{
    using Newtonsoft.Json;
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class grupoIBSCBS
    {
        [XmlElement("vBC")]
        public string BaseCalculo { get; set; }

        [XmlElement("gIBSUF")]
        public grupoIBSUf IBS_Uf { get; set; }

        [XmlElement("gIBSMun")]
        public grupoIBSMun IBS_Mun { get; set; }

        [XmlElement("vIBS")]
        public string Valor { get; set; }

        [XmlElement("gCBS")]
        public CBS CBS { get; set; }

        [XmlElement("gTribRegular")]
        public TributacaoRegular TributacaoRegular { get; set; }

        /// <summary>
        /// The same CreditoPresumido type serves both gIBSCredPres and gCBSCredPres, and the two
        /// are told apart only by their element names.
        /// </summary>
        [XmlElement("gIBSCredPres")]
        public CreditoPresumido IBS_CreditoPresumido { get; set; }

        [XmlElement("gCBSCredPres")]
        public CreditoPresumido CBS_CreditoPresumido { get; set; }

        [XmlElement("gTribCompraGov")]
        public TribCompraGov TributacaoCompraGov { get; set; }
    }
}
