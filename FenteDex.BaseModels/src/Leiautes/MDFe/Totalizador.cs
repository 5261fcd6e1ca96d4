/*
 * Totals block of an MDF-e: counts of CT-e, NF-e and MDF-e documents, cargo value, unit code and
 * cargo quantity. All are held as strings, so formatting is left to the caller.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.MDFe
{
    public class Totalizador
    {
		[XmlElement("qCTe")]
		public string QuantidadeTotal_CTe { get; set; }
		[XmlElement("qNFe")]
		public string QuantidadeTotal_NFe { get; set; }
		[XmlElement("qMDFe")]
		public string QuantidadeTotal_MDFe { get; set; }
		[XmlElement("vCarga")]
		public string ValorCarga { get; set; }
		[XmlElement("cUnid")]
		public string CodigoUnidade { get; set; }
		[XmlElement("qCarga")]
		public string CargaTotal { get; set; }
	}
}
