/*
 * Road vehicle models for an MDF-e: the traction unit with its drivers, and the trailer. Each has
 * an optional owner block (Proprietarios), which is written as prop.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using FenteDex.BaseModels.Leiautes.CTe;

namespace FenteDex.BaseModels.Leiautes.MDFe
{
    public class VeiculoTracao
    {
		[XmlElement("cInt")]
		public string CodigoInterno { get; set; }

		[XmlElement("placa")]
		public string Placa { get; set; }

		[XmlElement("RENAVAM")]
		public string Renavam { get; set; }

		[XmlElement("tara")]
		public string Tara { get; set; }

		[XmlElement("capKG")]
		public string CapacidadeEmKG { get; set; }

		[XmlElement("capM3")]
		public string CapacidadeEmM3 { get; set; }

		[XmlElement("prop")]
		public Proprietarios Proprietarios { get; set; }

		/// <summary>
		/// Each driver is written as a repeated condutor element directly inside the vehicle, with
		/// no wrapping list element, and the list order is the order in the XML.
		/// </summary>
		[XmlElement("condutor")]
		public List<VeiculoTracao_Condutor> Condutor { get; set; }

		[XmlElement("tpRod")]
		public string TipoRodado { get; set; }

		[XmlElement("tpCar")]
		public string TipoCarroceria { get; set; }

		[XmlElement("UF")]
		public string Uf { get; set; }
	}
	public class VeiculoTracao_Condutor
    {
		[XmlElement("xNome")]
		public string NomeCondutor { get; set; }

		[XmlElement("CPF")]
		public string Cpf { get; set; }
	}
	/// <summary>
	/// Uses the same tags as VeiculoTracao except condutor and tpRod, so a trailer carries no
	/// drivers and no wheel type.
	/// </summary>
	public class VeiculoReboque
    {
		[XmlElement("cInt")]
		public string CodigoInterno { get; set; }

		[XmlElement("placa")]
		public string Placa { get; set; }

		[XmlElement("RENAVAM")]
		public string Renavam { get; set; }

		[XmlElement("tara")]
		public string Tara { get; set; }

		[XmlElement("capKG")]
		public string CapacidadeEmKG { get; set; }

		[XmlElement("capM3")]
		public string CapacidadeEmM3 { get; set; }

		[XmlElement("prop")]
		public Proprietarios Proprietarios { get; set; }

		[XmlElement("tpCar")]
		public string TipoCarroceria { get; set; }

		[XmlElement("UF")]
		public string Uf { get; set; }
	}
}
