/*
 * Predominant product of an MDF-e cargo: type, description, GTIN and NCM codes, plus an infLotacao
 * block that pairs a loading location with an unloading location.
 */
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.MDFe
{
    public class ProdutoPredominante
    {
		[XmlElement("tpCarga")]
		public string TipoCarga { get; set; }
		[XmlElement("xProd")]
		public string DescricaoProduto { get; set; }
		[XmlElement("cEAN")]
		public string CodigoGTIN { get; set; }
		[XmlElement("NCM")]
		public string NCM { get; set; }
		[XmlElement("infLotacao")]
		public infLotacao infLotacao { get; set; }
	}
	public class infLotacao
    {
		[XmlElement("infLocalCarrega")]
		public infLocalCarrega infLocalCarrega { get; set; }
		[XmlElement("infLocalDescarrega")]
		public infLocalDescarrega infLocalDescarrega { get; set; }
	}
}
