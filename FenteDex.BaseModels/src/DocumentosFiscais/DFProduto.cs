/*
 * Models one product line of a fiscal document, with its taxes, stock distribution, fuel fill and
 * cost data, and builds the SELECT that reads it from dfe03_produtos, left-joined to the product
 * and its group. DFInformacao embeds that SELECT per document with FOR JSON PATH. This query in
 * turn nests the DFProdutoTributo, DFProdutoEstoque, Abastecimento and DFeProdutoCustoInfo
 * subqueries, passing runondtk down where the builder accepts it.
 */
namespace FenteDex.BaseModels.DocumentosFiscais {
	using System.Collections.Generic;
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;
	using Newtonsoft.Json;

	using FenteDex.Library.BaseObjects;
	using FenteDex.BaseModels.DocumentosFiscais.Proxy;
	using FenteDex.BaseModels.DocumentosFiscais.Enums;

	public class DFProduto : EntityBase
	{
		public int Id { get; set; }
		public long InformacaoId { get; set; }
		/// <summary>
		/// A single JSON object matched on dp.cmb06_id; it is null when the line has no fill id,
		/// since NULL never equals anything.
		/// </summary>
		public virtual FenteDex.BaseModels.Combustiveis.Abastecimento Abastecimento { get; set; }
		public long? AbastecimentoId { get; set; }
		/// <summary>
		/// 1 only when the product's group id equals 1; a line with no matching product or group
		/// yields 0, because NULL = 1 is not true.
		/// </summary>
		public bool Combustivel { get; set; }
		/// <summary>
		/// Matches cost rows whose sis06_id is 'DFE-ENT', whose prd05_origemid cast to BIGINT
		/// equals this document's dfe01_id, and whose product is this line's product.
		/// </summary>
		public DFeProdutoCustoInfo CustoInfo { get; set; }
		/// <summary>
		/// Like Tributos, correlated on both dfe01_id and dfe03_id, so it holds only this line's
		/// rows from this document.
		/// </summary>
		public virtual ICollection<DFProdutoEstoque> DistribuicaoEstoques { get; set; }
		public bool Customizado { get; set; }
		public virtual DFInformacao Informacao { get; set; }
		/// <summary>
		/// Both scales fall back to 3 when the product row is missing or its scale column is NULL.
		/// </summary>
		public int EscalaQuantidade { get; set; }
		public int EscalaValorUnitario { get; set; }
		public string PlanoContaDespesaDescricao { get; set; }
		public virtual FenteDex.BaseModels.Financeiro.PlanoDeConta PlanoContaDespesa { get; set; }
		public virtual FenteDex.BaseModels.Produtos.Produto Produto { get; set; }
		/// <summary>
		/// Read from the product table's prd01_codigo, while ProdutoCodigo comes from the line's
		/// own dfe03_produtocodigo.
		/// </summary>
		public string ProdutoCodigoXml { get; set; }
		public int ProdutoTipoId { get; set; }
		public bool ReativarProduto { get; set; }
		/// <summary>
		/// Selected as the constant 1, so every loaded line reads true.
		/// </summary>
		public bool Saved { get; set; }
		public virtual ICollection<DFProdutoTributo> Tributos { get; set; }
		public decimal ValorUnitarioOriginal { get; set; }
		/// <summary>
		/// Json.NET writes properties in ascending Order, so these six come out as XmlUnidadeMedida
		/// (-6), XmlQuantidade, XmlProdutoEANTrib, XmlProdutoDescricao, XmlProdutoCodigo, then
		/// XmlDescricaoItem (-1). None of them, nor ValorUnitarioOriginal, Customizado or
		/// ReativarProduto, has a column in GetSqlQuery.
		/// </summary>
		[JsonProperty(Order = -1)]
		public string XmlDescricaoItem { get; set; }
		[JsonProperty(Order = -2)]
		public string XmlProdutoCodigo { get; set; }
		[JsonProperty(Order = -3)]
		public string XmlProdutoDescricao { get; set; }
		[JsonProperty(Order = -4)]
		public string XmlProdutoEANTrib { get; set; }
		[JsonProperty(Order = -5)]
		public decimal XmlQuantidade { get; set; }
		[JsonProperty(Order = -6)]
		public string XmlUnidadeMedida { get; set; }
		public string CodigoANP { get; set; }
		public string CodigoCEST { get; set; }
		public string CodigoCFOP { get; set; }
		public string CodigoGTIN { get; set; }
		public string CodigoNCM { get; set; }
		public string CodigoUnidadeMedida { get; set; }
		public string DescricaoANP { get; set; }
		public bool GerarCusto { get; set; }
		public bool GerarEstoque { get; set; }
		public bool GerarFinanceiro { get; set; }
		public decimal MargemLucro { get; set; }
		public string PlanoDeContaIdDespesa { get; set; }
		public decimal PrecoVenda { get; set; }
		public string ProdutoCodigo { get; set; }
		public string ProdutoDescricao { get; set; }
		public int? ProdutoId { get; set; }
		public decimal Quantidade { get; set; }
		public decimal QuantidadeDocumento { get; set; }
		public decimal QuantidadeTributavel { get; set; }
		public decimal TotalBruto { get; set; }
		public decimal TotalLiquido { get; set; }
		public string UnidadeId { get; set; }
		public string UnidadeTributivel { get; set; }
		public decimal ValorAcrescimo { get; set; }
		public decimal ValorDesconto { get; set; }
		public decimal ValorFrete { get; set; }
		public decimal ValorOutras { get; set; }
		public decimal ValorSeguro { get; set; }
		public decimal ValorUnitario { get; set; }
		
		/// <summary>
		/// Ends with no WHERE and no trailing space after the last join, so callers must begin
		/// their filter with a space, as DFInformacao does with ' WHERE dp.dfe01_id = di.dfe01_id'.
		/// </summary>
		public static string GetSqlQuery(bool runondtk) {
			return  $@"SELECT {(!runondtk ? "dp.dfe01_id" : "0")} InformacaoId,
						dp.dfe03_id AS Id,
						JSON_QUERY(({FenteDex.BaseModels.Combustiveis.Abastecimento.GetSqlQuery(runondtk)}WHERE ca.cmb06_id = dp.cmb06_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Abastecimento,
						dp.cmb06_id AS AbastecimentoId,
						dp.dfe03_codigoanp AS CodigoANP,
						dp.dfe03_codigocest AS CodigoCEST,
						dp.dfe03_codigocfop AS CodigoCFOP,
						dp.dfe03_codigogtin AS CodigoGTIN,
						dp.dfe03_codigoncm AS CodigoNCM,
						dp.dfe03_codigounidademedida AS CodigoUnidadeMedida,
						IIF(pg.prd03_id = 1, 1, 0) Combustivel,
						JSON_QUERY(({DFeProdutoCustoInfo.GetSqlQuery()} WHERE pc.sis06_id = 'DFE-ENT' AND CAST(pc.prd05_origemid AS BIGINT) = dp.dfe01_id AND pc.prd01_id = dp.prd01_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) CustoInfo,
						dp.dfe03_descricaoanp AS DescricaoANP,
						({DFProdutoEstoque.GetSqlQuery(runondtk)}WHERE dpe.dfe01_id = dp.dfe01_id AND dpe.dfe03_id = dp.dfe03_id FOR JSON PATH) AS DistribuicaoEstoques,
						ISNULL(pp.prd01_escalaquantidade, 3) AS EscalaQuantidade,
						ISNULL(pp.prd01_escalavalorunitario, 3) AS EscalaValorUnitario,
						dp.dfe03_gerarcusto AS GerarCusto,
						dp.dfe03_gerarestoque AS GerarEstoque,
						dp.dfe03_gerarfinanceiro AS GerarFinanceiro,
						dp.dfe03_margemlucro AS MargemLucro,
						dp.fin01_despesaid AS PlanoDeContaIdDespesa,
						dp.dfe03_precovenda AS PrecoVenda,
						dp.dfe03_produtocodigo AS ProdutoCodigo,
						pp.prd01_codigo AS ProdutoCodigoXml,
						dp.dfe03_produtodescricao AS ProdutoDescricao,
						dp.prd01_id AS ProdutoId,
						pg.tip04_id AS ProdutoTipoId,
						dp.dfe03_quantidade AS Quantidade,
						dp.dfe03_quantidadedocumento AS QuantidadeDocumento,
						dp.dfe03_quantidadeTributavel AS QuantidadeTributavel,
						1 Saved,
						dp.dfe03_totalbruto AS TotalBruto,
						dp.dfe03_totalliquido AS TotalLiquido,
						({DFProdutoTributo.GetSqlQuery(runondtk)}WHERE dpt.dfe01_id = dp.dfe01_id AND dpt.dfe03_id = dp.dfe03_id FOR JSON PATH) AS Tributos,
						dp.cad01_id AS UnidadeId,
						dp.dfe03_unidadetributavel UnidadeTributivel,
						dp.dfe03_valoracrescimo AS ValorAcrescimo,
						dp.dfe03_valordesconto AS ValorDesconto,
						dp.dfe03_valorfrete AS ValorFrete,
						dp.dfe03_valoroutras AS ValorOutras,
						dp.dfe03_valorseguro AS ValorSeguro,
						dp.dfe03_valorunitario AS ValorUnitario
					FROM dfe03_produtos dp
					LEFT JOIN prd01_produtos pp ON pp.prd01_id = dp.prd01_id
					LEFT JOIN prd03_grupos pg ON pg.prd03_id = pp.prd03_id";
		}

	}

}
