using System;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.MDFe
{
    [XmlRoot(ElementName = "eventoMDFe", Namespace = "http://www.portalfiscal.inf.br/mdfe")]
	public class eventoMDFe
	{
		[XmlAttribute("versao")]
		public string Versao { get; set; }

		[XmlElement("infEvento")]
		public registroEvento infEvento { get; set; }

		/// <summary>
		/// Serialized as a plain Signature element with string content.
		/// </summary>
		public string Signature { get; set; }
	}

	/// <summary>
	/// Signed part of the event; its Id attribute is the reference the signature points to.
	/// </summary>
	public class registroEvento
	{
		[XmlAttribute]
		public string Id { get; set; }//Id da TAG a ser assinada, informar os 44 caracteres da chave de acesso + 0 (zero) a esquerda
		[XmlElement("cOrgao")]
		public string Orgao { get; set; }//Código do órgão de recepção do Evento: Minimo Obrigatorio
		[XmlElement("tpAmb")]
		public string Ambiente { get; set; }//Código do Ambiente: Minimo Obrigatorio
		[XmlElement("CNPJ")]
		public string CNPJ { get; set; }//Preencher com o CNPJ da empresa transmissora que enviará o evento: Minimo Obrigatorio
		[XmlElement("CPF")]
		public string CPF { get; set; }//Preencher com o CPF da pessoa física transmissora que enviará o evento: Minimo Obrigatorio
		[XmlElement("chMDFe")]
		public string ChaveAcesso { get; set; }//Chave de acesso da MDF-e: Minimo Obrigatorio
		[XmlElement("dhEvento")]
		public string DataHora_Evento { get; set; }//Data e hora do evento no formato AAAA-MM-DDTHH:mm:ssTZD: Minimo Obrigatorio
		[XmlElement("tpEvento")]
		public string Tipo_Evento { get; set; }//Código do Tipo de Evento: Minimo Obrigatorio
		[XmlElement("nSeqEvento")]
		public string Sequencial { get; set; }//Seqüencial do evento para o mesmo tipo de evento. Informar de 1 a 99
		[XmlElement("detEvento")]
		public eventoNota detEvento { get; set; }
	}

	/// <summary>
	/// Event detail; only the sub-element matching tpEvento should be filled, and a null one is
	/// left out.
	/// </summary>
	public class eventoNota
	{
		[XmlAttribute("versaoEvento")]
		public string Versao { get; set; }//Versão do evento: Minimo Obrigatorio
		[XmlElement("evEncMDFe")]
		public eventoNota_Encerramento EncerramentoEvento { get; set; }
		[XmlElement("evCancMDFe")]
		public eventoNota_Cancelamento CancelamentoEvento { get; set; }
	}

	/// <summary>
	/// Cancel event payload.
	/// </summary>
	public class eventoNota_Cancelamento
    {
		[XmlElement("descEvento")]
		public string Descricao { get; set; } //descEvento = Cancelamento                                                         
		[XmlElement("nProt")]
		public string Protocolo { get; set; } //nProt. Informar o nº do protocolo de autorização da MD-e a ser cancelada.             
		[XmlElement("xJust")]
		public string Justificiativa { get; set; } //xJust. Informar a justificativa do cancelamento. Mínimo de 15 a Máximo 255 caracteres. 
	}

	/// <summary>
	/// Close event payload; cUF and cMun give the place of closing.
	/// </summary>
	public class eventoNota_Encerramento
    {
		[XmlElement("descEvento")]
		public string Descricao { get; set; } //descEvento = Encerramento                                                         
		[XmlElement("nProt")]
		public string Protocolo { get; set; } //nProt. Informar o nº do protocolo de autorização da MDF-e a ser encerrada.             
		[XmlElement("dtEnc")]
		public string DataEncerramento { get; set; } //dtEnc. Informar a data do encerramento. 
		[XmlElement("cUF")]
		public string CodigoUF { get; set; } //cUF=Informar o código da UF onde o veículo está sendo encerrado: Minimo Obrigatorio Utilizar a tabela do IBGE de código de unidades da federação.                                     
		[XmlElement("cMun")]
		public string CodigoMunicipio { get; set; } //cMun. Informar o código do Município de encerramento, utilizar a tabela do IBGE.
	}

	/// <summary>
	/// Event together with the authority's reply, as stored or nested inside mdfeProc.
	/// </summary>
	[Serializable()]
	[XmlRoot(ElementName = "procEventoMDFe", Namespace = "http://www.portalfiscal.inf.br/mdfe")]
	public class procEventoMDFe
	{
		[XmlElement("eventoMDFe")]
		public eventoMDFe Evento { get; set; }

		[XmlElement("retEventoMDFe")]
		public retEventoMDFe RetornoEvento { get; set; }
	}

	/// <summary>
	/// Event reply; like retEnviMDFe it declares the mdfe namespace at root.
	/// </summary>
	[XmlRoot(ElementName = "retEventoMDFe", Namespace = "http://www.portalfiscal.inf.br/mdfe")]
	public class retEventoMDFe
	{
		/// <summary>
		/// Has no XmlAttribute, so it serializes as a versao element, not an attribute.
		/// </summary>
		public string versao { get; set; }

		[XmlElement("infEvento")]
		public infEvento infEvento { get; set; }

		public string XmlRetorno { get; set; }
	}

	/// <summary>
	/// Reply fields keep the XML names unchanged, so property names match the tags one to one.
	/// </summary>
	public class infEvento
	{
		[XmlAttribute]
		public string Id { get; set; }
		[XmlElement]
		public string tpAmb { get; set; }
		[XmlElement]
		public string verAplic { get; set; }
		[XmlElement]
		public string cOrgao { get; set; }
		[XmlElement]
		public string cStat { get; set; }
		[XmlElement]
		public string xMotivo { get; set; }
		[XmlElement]
		public string chMDFe { get; set; }
		[XmlElement]
		public string tpEvento { get; set; }
		[XmlElement]
		public string xEvento { get; set; }
		[XmlElement]
		public string nSeqEvento { get; set; }
		[XmlElement]
		public string dhRegEvento { get; set; }
		[XmlElement]
		public string nProt { get; set; }
	}
}
