/*
 * Holds a fiscal document's totals and builds the SELECT that reads them from dfe05_totais. The
 * totals cover products, discount, freight, insurance, other charges, FCP and ICMS Difal parts,
 * taxable and change amounts, and the document total.
 */
namespace FenteDex.BaseModels.DocumentosFiscais {
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;
	
	using FenteDex.Library.BaseObjects;

	public class DFTotal : EntityBase
	{
		public long InformacaoId { get; set; }
		public virtual DFInformacao Informacao { get; set; }
		public decimal TotalDesconto { get; set; }
		public decimal TotalDocumento { get; set; }
		public decimal TotalFCP { get; set; }
		public decimal TotalFCPDifalDest { get; set; }
		public decimal TotalFCPDifalRem { get; set; }
		public decimal TotalICMSDifalDest { get; set; }
		public decimal TotalICMSDifalRem { get; set; }
		public decimal TotalFCPST { get; set; }
		public decimal TotalFCPSTRet { get; set; }
		public decimal TotalFrete { get; set; }
		public decimal TotalOutras { get; set; }
		public decimal TotalProdutos { get; set; }
		public decimal TotalSeguro { get; set; }
		public decimal TotalTributaveis { get; set; }
		public decimal TotalTroco { get; set; }
		
		/// <summary>
		/// DFInformacao nests this with WITHOUT_ARRAY_WRAPPER, turning the matched row into one
		/// JSON object rather than an array. With runondtk, InformacaoId is 0. Columns bind by
		/// alias, not position, so the select order need not follow the declarations. The text ends
		/// after alias dt with no WHERE.
		/// </summary>
		public static string GetSqlQuery(bool runondtk) {
			return $@"SELECT {(!runondtk ? "dt.dfe01_id" : "0")} InformacaoId,
						dt.dfe05_totaldesconto TotalDesconto,
						dt.dfe05_totaldocumento TotalDocumento,
						dt.dfe05_totalfcp TotalFCP,
						dt.dfe05_totalfcpdifaldest TotalFCPDifalDest,
						dt.dfe05_totalfcpdifalrem TotalFCPDifalRem,
						dt.dfe05_totalfcpstret TotalFCPSTRet,
						dt.dfe05_totalfcpst TotalFCPST,
						dt.dfe05_totalfrete TotalFrete,
						dt.dfe05_totalicmsdifaldest TotalICMSDifalDest,
						dt.dfe05_totalicmsdifalrem TotalICMSDifalRem,
						dt.dfe05_totaloutras TotalOutras,
						dt.dfe05_totalprodutos TotalProdutos,
						dt.dfe05_totalseguro TotalSeguro,
						dt.dfe05_totaltributaveis TotalTributaveis,
						dt.dfe05_totaltroco TotalTroco
					FROM dfe05_totais dt
					";
		}

	}

}
