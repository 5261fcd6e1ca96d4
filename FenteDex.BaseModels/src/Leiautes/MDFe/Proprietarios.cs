/*
 * Owner of a vehicle in an MDF-e, identified by CPF or CNPJ together with RNTRC, name, IE, UF and
 * owner type. All values are plain strings.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.MDFe
{
    public class Proprietarios
    {
		[XmlElement("CPF")]
		public string Cpf { get; set; }
		[XmlElement("CNPJ")]
		public string Cnpj { get; set; }
		[XmlElement("RNTRC")]
		public string RNTRC { get; set; }
		[XmlElement("xNome")]
		public string RazaoSocialOuNomeProp { get; set; }
		[XmlElement("IE")]
		public string Ie { get; set; }
		[XmlElement("UF")]
		public string Uf { get; set; }
		[XmlElement("tpProp")]
		public string TipoProprietário { get; set; }
	}
}
