/*
 * Insurance data for an MDF-e. Seguro joins the responsible party, the insurer, the policy number
 * and the endorsement numbers, each mapped to its short XML tag.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.MDFe
{
    public class Seguro
    {
		[XmlElement("infResp")]
		public InfResponsavel InformacaoResponsavel { get; set; }
		[XmlElement("infSeg")]
		public InfSeguradora InformacaoSeguradora { get; set; }
		[XmlElement("nApol")]
		public string NumeroApolice { get; set; }
		/// <summary>
		/// Each string becomes its own nAver element with no wrapper, and a null list writes none.
		/// </summary>
		[XmlElement("nAver")]
		public List<string> NumeroAverbacao { get; set; }
	}
	public class InfResponsavel
	{
		[XmlElement("respSeg")]
		public string ResponsavelSeguro { get; set; }
		[XmlElement("CNPJ")]
		public string Cnpj { get; set; }
		[XmlElement("CPF")]
		public string Cpf { get; set; }
	}
	public class InfSeguradora
	{
		[XmlElement("xSeg")]
		public string NomeSeguradora { get; set; }
		[XmlElement("CNPJ")]
		public string CNPJ { get; set; }
	}
}
