/*
 * Shape of a processed MDF-e. mdfeProc wraps the MDF-e itself, its authorization protocols and its
 * events, and protMDFe_Root with protMDFe_Inf describes each protocol. Lists are read from
 * repeated sibling elements, so several protMDFe or procEventoMDFe tags fill the lists in document
 * order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.MDFe
{
    [Serializable()]
	[XmlRoot("mdfeProc", Namespace = "http://www.portalfiscal.inf.br/mdfe")]
	public class MDFeProc_Root
	{
		/// <summary>
		/// A public field rather than a property, which XmlSerializer still maps, here to the
		/// versao attribute.
		/// </summary>
		[XmlAttribute] public string versao;

		[XmlElement("MDFe", Namespace = "http://www.portalfiscal.inf.br/mdfe")]
		public MDFeRoot MDFe { get; set; }

		[XmlElement("protMDFe")]
		public List<protMDFe_Root> Protocolo { get; set; }

		[XmlElement("procEventoMDFe")]
		public List<procEventoMDFe> Eventos { get; set; }
	}

	public class protMDFe_Inf
	{
		/// <summary>
		/// Like versao on the roots, Id is a public field that maps to an attribute of infProt.
		/// </summary>
		[XmlAttribute] public string Id;

		[XmlElement("tpAmb")]
		public string Ambiente { get; set; }
		[XmlElement("verAplic")]
		public string VersaoApp { get; set; }
		[XmlElement("chMDFe")]
		public string ChaveAcesso { get; set; }
		[XmlElement("dhRecbto")]
		public string DataRecebimento { get; set; }
		[XmlElement("nProt")]
		public string Protocolo { get; set; }
		[XmlElement("digVal")]
		public string digVal { get; set; }
		[XmlElement("cStat")]
		public string CodigoStatus { get; set; }
		[XmlElement("xMotivo")]
		public string Resposta { get; set; }
		[XmlElement("cMsg")]
		public string CodigoStatus_MensagemSefaz { get; set; }
		[XmlElement("xMsg")]
		public string Resposta_MensagemSefaz { get; set; }
		[XmlElement("Signature")]
		public string Assinatura { get; set; }

	}

	[Serializable()]
	[XmlRoot("protMDFe", Namespace = "http://www.portalfiscal.inf.br/mdfe")]
	public class protMDFe_Root
	{
		[XmlAttribute] public string versao;

		[XmlElement("infProt")]
		public protMDFe_Inf infProt { get; set; }
	}
}
