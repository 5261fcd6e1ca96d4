/*
 * Reply to an MDF-e submission. retEnviMDFe holds the status code and message, the UF, the batch
 * receipt in infRec and the protocol when present. infRec gives the receipt number, the receipt
 * time and the average wait.
 */
using System;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.MDFe
{
    [Serializable()]
	[XmlRoot("retEnviMDFe", Namespace = "http://www.portalfiscal.inf.br/mdfe")]
	public class retEnviMDFe
	{
		[XmlAttribute] public string versao { get; set; }
		[XmlElement("tpAmb")]
		public string TipoAmbiente { get; set; }
		[XmlElement("verAplic")]
		public string VersaoAplicativo { get; set; }
		[XmlElement("cStat")]
		public string CodigoStatus { get; set; }
		[XmlElement("xMotivo")]
		public string Resposta { get; set; }
		[XmlElement("cUF")]
		public string CodigoUF { get; set; }
		[XmlElement("infRec")]
		public infRec ReciboLote { get; set; }
		[XmlElement("protMDFe")]
		public protMDFe_Root Protocolo { get; set; }

		/// <summary>
		/// This property has no attribute, so XmlSerializer maps it by name to an XmlRetorno
		/// element, and it is read only if the reply contains that tag.
		/// </summary>
		public string XmlRetorno { get; set; }

	}
	public class infRec
    {
		[XmlElement("nRec")]
		public string Numero { get; set; }
		[XmlElement("dhRecbto")]
		public string DataHoraRecebimento { get; set; }
		[XmlElement("tMed")]
		public string TempoMedio { get; set; } //PRAZO EM SEGUNDKOS PARA SE PESQUISSAR O REtorno, recomendado 15 segundos para nfe, e 30 para nfce
	}
}
