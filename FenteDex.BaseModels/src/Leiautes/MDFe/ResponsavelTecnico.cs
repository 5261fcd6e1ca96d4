/*
 * Technical contact for the issuing software: CNPJ, contact name, email, phone, and the CSRT
 * identifier and hash, each written under its short XML tag.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.MDFe
{
    public class ResponsavelTecnico
    {
		[XmlElement("CNPJ")]
		public string Cnpj { get; set; }
		[XmlElement("xContato")]
		public string Contato { get; set; }
		[XmlElement("email")]
		public string email { get; set; }
		[XmlElement("fone")]
		public string Telefone { get; set; }
		[XmlElement("idCSRT")]
		public string identificadorCSRT { get; set; }
		[XmlElement("hashCSRT")]
		public string HashTokenCSRT { get; set; }
	}
}
