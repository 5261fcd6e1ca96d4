/*
 * Describes how to read a card-payment import file. Each field has a position and a Tamanho value,
 * and there are also a delimiter, a start line, a file type and flags. GetPosicao and GetTamanho
 * turn a field name into the matching property of a pair. GetSqlQuery reads the settings together
 * with their link rows for one company.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{
	public class ParametroImportacaoCartao : EntityBase
    {
		
		public int Id { get; set; }


		/// <summary>
		/// Each Coluna&lt;Field&gt; property has a Coluna&lt;Field&gt;Tamanho partner, giving
		/// fourteen pairs. The same fourteen field names drive both lookup methods.
		/// </summary>
		public Int32 ColunaCaptura { get; set; }


		public Int32 ColunaCapturaTamanho { get; set; }


		public Int32 ColunaCodEstabelecimento { get; set; }


		public Int32 ColunaCodEstabelecimentoTamanho { get; set; }


		public Int32 ColunaDescricaoOperadora { get; set; }


		public Int32 ColunaDescricaoOperadoraTamanho { get; set; }


		public Int32 ColunaDataPagamento { get; set; }


		public Int32 ColunaDataPagamentoTamanho { get; set; }


		public Int32 ColunaDataVencimento { get; set; }


		public Int32 ColunaDataVencimentoTamanho { get; set; }


		public Int32 ColunaDataVenda { get; set; }


		public Int32 ColunaDataVendaTamanho { get; set; }


		public Int32 ColunaNumeroAutorizacao { get; set; }


		public Int32 ColunaNumeroAutorizacaoTamanho { get; set; }


		public Int32 ColunaNsu { get; set; }


		public Int32 ColunaNsuTamanho { get; set; }


		public Int32 ColunaParcela { get; set; }


		public Int32 ColunaParcelaTamanho { get; set; }


		public Int32 ColunaTaxaEfetiva { get; set; }


		public Int32 ColunaTaxaEfetivaTamanho { get; set; }


		public Int32 ColunaValorBruto { get; set; }


		public Int32 ColunaValorBrutoTamanho { get; set; }


		public Int32 ColunaValorLiquido { get; set; }


		public Int32 ColunaValorLiquidoTamanho { get; set; }


		public Int32 ColunaQuantidadeParcela { get; set; }


		public Int32 ColunaQuantidadeParcelaTamanho { get; set; }


		public Int32 ColunaTipo { get; set; }


		public Int32 ColunaTipoTamanho { get; set; }

		[StringLength(8, ErrorMessage = "O campo Delimitador deve ter no máximo 8 caracteres.")]
		public String Delimitador { get; set; }

		public Boolean Desativado { get; set; }

		/// <summary>
		/// Required with its own message; empty or whitespace-only text also fails validation.
		/// </summary>
		[StringLength(100, ErrorMessage = "O campo Descricao deve ter no máximo 100 caracteres.")]
		[Required(ErrorMessage = "Prencher a descrição")]
		public String Descricao { get; set; }


		public Int32 LinhaInicio { get; set; }

		public Boolean QuebraParcela { get; set; }

		public Boolean Quitacao { get; set; }


		public Int32 TipoArquivo { get; set; }

        /// <summary>
        /// Returns the position property for a field name. Matching is exact and case-sensitive, so
        /// "nsu" does not find ColunaNsu. Example: GetPosicao("DataVenda") returns ColunaDataVenda.
        /// </summary>
        public int GetPosicao(string fieldName)
        {
            switch (fieldName)
            {
                case "Captura":
                    return ColunaCaptura;

                case "CodEstabelecimento":
                    return ColunaCodEstabelecimento;

                case "DescricaoOperadora":
                    return ColunaDescricaoOperadora;

                case "DataPagamento":
                    return ColunaDataPagamento;

                case "DataVencimento":
                    return ColunaDataVencimento;

                case "DataVenda":
                    return ColunaDataVenda;

                case "NumeroAutorizacao":
                    return ColunaNumeroAutorizacao;

                case "Nsu":
                    return ColunaNsu;

                case "Parcela":
                    return ColunaParcela;

                case "TaxaEfetiva":
                    return ColunaTaxaEfetiva;

                case "ValorBruto":
                    return ColunaValorBruto;

                case "ValorLiquido":
                    return ColunaValorLiquido;

                case "QuantidadeParcela":
                    return ColunaQuantidadeParcela;
                case "Tipo":
                    return ColunaTipo;

                // Any other name ends here and throws KeyNotFoundException; "Valor" gives "Field
                // Valor not found.". A null name also lands here, because no case matches null.
                default:
                    throw new KeyNotFoundException("Field " + fieldName + " not found.");
            }
        }

        /// <summary>
        /// Mirror of GetPosicao over the Tamanho properties. Both switches must list the same
        /// names, so a new field needs two properties, a case in each method and two columns in
        /// GetSqlQuery. Example: GetTamanho("Nsu") returns ColunaNsuTamanho.
        /// </summary>
        public int GetTamanho(string fieldName)
        {
            switch (fieldName)
            {
                case "Captura":
                    return ColunaCapturaTamanho;

                case "CodEstabelecimento":
                    return ColunaCodEstabelecimentoTamanho;

                case "DescricaoOperadora":
                    return ColunaDescricaoOperadoraTamanho;

                case "DataPagamento":
                    return ColunaDataPagamentoTamanho;

                case "DataVencimento":
                    return ColunaDataVencimentoTamanho;

                case "DataVenda":
                    return ColunaDataVendaTamanho;

                case "NumeroAutorizacao":
                    return ColunaNumeroAutorizacaoTamanho;

                case "Nsu":
                    return ColunaNsuTamanho;

                case "Parcela":
                    return ColunaParcelaTamanho;

                case "TaxaEfetiva":
                    return ColunaTaxaEfetivaTamanho;

                case "ValorBruto":
                    return ColunaValorBrutoTamanho;

                case "ValorLiquido":
                    return ColunaValorLiquidoTamanho;

                case "QuantidadeParcela":
                    return ColunaQuantidadeParcelaTamanho;
                case "Tipo":
                    return ColunaTipoTamanho;

                default:
                    throw new KeyNotFoundException("Field " + fieldName + " not found.");
            }
        }

		/// <summary>
		/// JsonIgnore makes Newtonsoft.Json skip this collection when it serializes or deserializes
		/// a ParametroImportacaoCartao.
		/// </summary>
		[JsonIgnore]
		public virtual ICollection<REL34_SIS10XENT01> ParametrosEmpresa { get; set; }

        /// <summary>
        /// Selects every sis10_ column under its property alias. It also adds a correlated subquery
        /// built from REL34_SIS10XENT01.GetSqlQuery(), which returns the link rows for this
        /// parameter set and the given company as JSON in a column named ParametrosEmpresa. The
        /// appended WHERE uses the alias rsx, which that fragment has to define. In SQL Server, FOR
        /// JSON PATH yields NULL when no row matches. Single quotes in empresaid are doubled, so
        /// a'b becomes a''b inside the literal.
        /// </summary>
        public static String GetSqlQuery(String empresaid)
        {
            return "SELECT sp.sis10_id Id, sp.sis10_colunacaptura ColunaCaptura, sp.sis10_colunacapturaTamanho ColunaCapturaTamanho, sp.sis10_colunacodestabelecimento ColunaCodEstabelecimento, sp.sis10_colunacodestabelecimentoTamanho ColunaCodEstabelecimentoTamanho, sp.sis10_colunadescricaooperadora ColunaDescricaoOperadora, sp.sis10_colunadescricaooperadoraTamanho ColunaDescricaoOperadoraTamanho, sp.sis10_colunadatapagamento ColunaDataPagamento , sp.sis10_colunadatapagamentoTamanho ColunaDataPagamentoTamanho, sp.sis10_colunadatavencimento ColunaDataVencimento, sp.sis10_colunadatavencimentoTamanho ColunaDataVencimentoTamanho, sp.sis10_colunadatavenda ColunaDataVenda, sp.sis10_colunadatavendaTamanho ColunaDataVendaTamanho, sp.sis10_colunanumeroautorizacao ColunaNumeroAutorizacao, sp.sis10_colunanumeroautorizacaoTamanho ColunaNumeroAutorizacaoTamanho, sp.sis10_colunansu ColunaNsu, sp.sis10_colunansuTamanho ColunaNsuTamanho, sp.sis10_colunaparcela ColunaParcela, sp.sis10_colunaparcelaTamanho ColunaParcelaTamanho, sp.sis10_colunataxaefetiva ColunaTaxaEfetiva, sp.sis10_colunataxaefetivaTamanho ColunaTaxaEfetivaTamanho, sp.sis10_colunavalorbruto ColunaValorBruto, sp.sis10_colunavalorbrutoTamanho ColunaValorBrutoTamanho , sp.sis10_colunavalorliquido ColunaValorLiquido, sp.sis10_colunavalorliquidoTamanho ColunaValorLiquidoTamanho, sp.sis10_colunaquantidadeparcela ColunaQuantidadeParcela, sp.sis10_colunaquantidadeparcelaTamanho ColunaQuantidadeParcelaTamanho, sp.sis10_colunatipo ColunaTipo, sp.sis10_colunatipoTamanho ColunaTipoTamanho, sp.sis10_delimitador Delimitador, sp.sis10_desativado Desativado, sp.sis10_descricao Descricao, sp.sis10_linhainicio LinhaInicio, (" + REL34_SIS10XENT01.GetSqlQuery() + "WHERE rsx.sis10_id = sp.sis10_id AND rsx.ent01_id = '" + empresaid?.Replace("'", "''") + "' FOR JSON PATH) ParametrosEmpresa, sp.sis10_quebraparcela QuebraParcela, sp.sis10_quitacao Quitacao, sp.sis10_tipoarquivo TipoArquivo FROM dbo.sis10_parametrosimportacaocartao sp ";
        }

		/// <summary>
		/// Explicit parameterless constructor that does nothing; every property starts at its
		/// default value.
		/// </summary>
		public ParametroImportacaoCartao()
        {

        }

	}
}
