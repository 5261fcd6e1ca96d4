/*
 * Models one tax entry of a product line: base, rate and value for both the regular and the ST
 * variant, plus credit, desoneracao, benefit code and origin fields. It also builds the SELECT
 * that reads this entry from dfe04_produtostributos.
 */
namespace FenteDex.BaseModels.DocumentosFiscais {
	using System.ComponentModel.DataAnnotations;
	using System.ComponentModel.DataAnnotations.Schema;
	
	using FenteDex.Library.BaseObjects;
	using FenteDex.BaseModels.DocumentosFiscais.Enums;

	public class DFProdutoTributo : EntityBase
	{
		public int Id { get; set; }
		/// <summary>
		/// Holds dfe03_id, the product line this tax belongs to. DFProduto's query matches it
		/// together with dfe01_id to nest each line's own taxes.
		/// </summary>
		public int ItemId { get; set; }
		public long InformacaoId { get; set; }
		public string CodigoBeneficio { get; set; }
		public bool CompoemCusto { get; set; }
		/// <summary>
		/// ClassificacaoTributaria, CST and Produto have no column in GetSqlQuery; the query fills
		/// only the ids ClassTribId and CSTId.
		/// </summary>
		public virtual FenteDex.BaseModels.Auxiliares.ClassificacaoTributaria ClassificacaoTributaria { get; set; }
		public string ClassTribId { get; set; }
		public decimal CreditoAliquota { get; set; }
		public decimal CreditoValor { get; set; }
		public virtual FenteDex.BaseModels.Auxiliares.CST CST { get; set; }
		public string CSTId { get; set; }
		public string DesoneracaoMovito { get; set; }
		public decimal DesoneracaoValor { get; set; }
		public decimal MargemAdicional { get; set; }
		public int OrigemMercadoria { get; set; }
		public virtual DFProduto Produto { get; set; }
		public string TributoId { get; set; }
		public decimal Aliquota { get; set; }
		public string BCModalidade { get; set; }
		public decimal BCReducao { get; set; }
		public decimal BCValor { get; set; }
		public decimal Valor { get; set; }
		public decimal AliquotaST { get; set; }
		public string BCModalidadeST { get; set; }
		public decimal BCReducaoST { get; set; }
		public decimal BCValorST { get; set; }
		public decimal ValorST { get; set; }
        
        /// <summary>
        /// With runondtk, InformacaoId is selected as 0. The text ends with a newline after the
        /// alias dpt and no WHERE, so a caller appends its filter on dpt directly.
        /// </summary>
        public static string GetSqlQuery(bool runondtk) {
			return $@"SELECT {(!runondtk ? "dpt.dfe01_id" : "0")} InformacaoId,
							dpt.dfe03_id ItemId,
							dpt.dfe04_id Id,
							dpt.dfe04_aliquota Aliquota,
							dpt.dfe04_aliquotaST AliquotaST ,
							dpt.dfe04_bcmodalidade BCModalidade,
							dpt.dfe04_bcmodalidadeST BCModalidadeST,
							dpt.dfe04_bcreducao BCReducao,
							dpt.dfe04_bcreducaoST BCReducaoST,
							dpt.dfe04_bcvalor BCValor,
							dpt.dfe04_bcvalorST BCValorST,
							dpt.aux19_id ClassTribId,
							dpt.dfe04_cbenef CodigoBeneficio,
							dpt.dfe04_compoemcusto CompoemCusto,
							dpt.dfe04_creditoaliquota CreditoAliquota,
							dpt.dfe04_creditovalor CreditoValor,
							dpt.aux08_id CSTId ,
							dpt.dfe04_desoneracaomovito DesoneracaoMovito,
							dpt.dfe04_desoneracaovalor DesoneracaoValor ,
							dpt.dfe04_margemadicional MargemAdicional,
							dpt.dfe04_origemmercadoria OrigemMercadoria,
							dpt.aux07_id TributoId,
							dpt.dfe04_valor Valor,
							dpt.dfe04_valorST ValorST
						FROM dfe04_produtostributos dpt
						";
		}

	}

}
