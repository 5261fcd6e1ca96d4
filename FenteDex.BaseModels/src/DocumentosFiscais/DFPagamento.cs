/*
 * Models one payment line of a fiscal document and builds the SELECT that reads it from
 * dbo.dfe06_pagamento, joined to its financial document type. DFInformacao embeds this SELECT per
 * document as a JSON array.
 */
namespace FenteDex.BaseModels.DocumentosFiscais {
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;
	
	using FenteDex.Library.BaseObjects;

	public class DFPagamento : EntityBase
	{
		public string DocumentoFinanceiroNome { get; set; }
		public string TipoPagamentoDFe { get; set; }
		public int Id { get; set; }
		public long InformacaoId { get; set; }
		public string DocumentoFinanceiroId { get; set; }
		public long? DocumentoFinanceiroInfoId { get; set; }
		public string Tipo { get; set; }
		public decimal Valor { get; set; }
		public virtual FenteDex.BaseModels.Auxiliares.DocumentoFinanceiro DocumentoFinanceiro { get; set; }
		public virtual FenteDex.BaseModels.Financeiro.FinanceiroDocumentoInfo DocumentoFinanceiroInfo { get; set; }
		public virtual DFInformacao Informacao { get; set; }
		
		public static string GetSqlQuery(bool runondtk) {
			// With runondtk, InformacaoId here and DocumentoFinanceiroInfoId further down are
			// selected as 0.
			string query = $@"SELECT {(!runondtk ? "dp.dfe01_id" : "0")} InformacaoId,
									dp.dfe06_id Id";

			// The nested DocumentoFinanceiro object is added only when runondtk is false. Each
			// appended piece starts with a comma, so the column list stays valid either way.
			if (!runondtk)
				query += $@",
						JSON_QUERY(({FenteDex.BaseModels.Auxiliares.DocumentoFinanceiro.GetSqlQuery()}WHERE ad.aux10_id = dp.aux10_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) DocumentoFinanceiro";

			// DocumentoFinanceiroInfo passes di.ent01_empresaid to its builder, so this SELECT
			// needs an enclosing query that defines alias di, as DFInformacao's does. The INNER
			// JOIN drops payments whose aux10_id has no aux10_documentosfinanceiros row.
			query += $@",
						dp.aux10_id DocumentoFinanceiroId,
						JSON_QUERY(({FenteDex.BaseModels.Financeiro.FinanceiroDocumentoInfo.GetSqlQuery(runondtk, "di.ent01_empresaid")}WHERE fd.fin10_id = dp.fin10_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) DocumentoFinanceiroInfo,
						ad.aux10_descricao DocumentoFinanceiroNome,
						ad.aux10_tipopagamentodfe TipoPagamentoDFe,
						{(!runondtk ? "dp.fin10_id" : "0")} DocumentoFinanceiroInfoId,
						dp.dfe06_tipo	Tipo,
						dp.dfe06_valor	Valor
					FROM dbo.dfe06_pagamento dp
					INNER JOIN aux10_documentosfinanceiros ad ON ad.aux10_id = dp.aux10_id
					";

			return query;
		}

	}

}
