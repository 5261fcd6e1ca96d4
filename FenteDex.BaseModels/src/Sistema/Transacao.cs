/*
 * Defines a transaction type: how it acts on stock, product cost, financial data and the account
 * plan, and whether the cash register may use it. It links to per-company parameters, CFOPs and
 * cards. GetSqlQuery reads the rows with the parameters embedded as JSON, optionally limited to
 * one company.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Sistema
{

	public class Transacao : EntityBase
    {
		
		/// <summary>
		/// String key, not numeric.
		/// </summary>
		[Key]
		public string Id { get; set; }
		public Boolean AfetaCustoProduto { get; set; }

		[StringLength(1, ErrorMessage = "O campo AcaoEstoque deve ter no máximo 1 caracteres.")]
		public String AcaoEstoque { get; set; }

		public Boolean AfetaFinanceiro { get; set; }

		[StringLength(128, ErrorMessage = "O campo Descricao deve ter no máximo 128 caracteres.")]
		public String Descricao { get; set; }

		public Boolean MovimentaPC { get; set; }

		[StringLength(1, ErrorMessage = "O campo Origem deve ter no máximo 1 caracteres.")]
		public String Origem { get; set; }

		public Boolean PermitidanoCaixa { get; set; }

		[StringLength(16, ErrorMessage = "O campo TipoLancamentoCaixa deve ter no máximo 16 caracteres.")]
		public String TipoLancamentoCaixa { get; set; }

		[StringLength(1, ErrorMessage = "O campo TipoPlanoDeConta deve ter no máximo 1 caracteres.")]
		public String TipoPlanoDeConta { get; set; }

		public virtual ICollection<REL08_AUX10XENT01XSIS06> Parametros { get; set; }

        /// <summary>
        /// The Parametros column comes from a correlated subquery over
        /// REL08_AUX10XENT01XSIS06.GetSqlQuery(), which uses alias ra, returned as JSON with FOR
        /// JSON PATH. With empresaid "X1" the subquery adds AND ra.ent01_id = 'X1'. With null or
        /// empty it adds nothing, so the links for every company are returned. Quotes in empresaid
        /// are doubled first. Cfops and CartoesTransacoes are not selected.
        /// </summary>
        public static String GetSqlQuery(String empresaid = null)
        {
            return "SELECT st.sis06_id Id, st.sis06_afetacustoproduto AfetaCustoProduto, st.sis06_acaoestoque AcaoEstoque, st.sis06_afetafinanceiro AfetaFinanceiro, st.sis06_descricao Descricao, st.sis06_movimentapc MovimentaPC, st.sis06_origem Origem, ("+ REL08_AUX10XENT01XSIS06.GetSqlQuery() + "WHERE ra.sis06_id = st.sis06_id " + (!String.IsNullOrEmpty(empresaid) ? "AND ra.ent01_id = '" + empresaid.Replace("'", "''") + "'" : "") + " FOR JSON PATH) AS Parametros, st.sis06_permitidanocaixa PermitidanoCaixa, st.sis06_tipolancamentocaixa TipoLancamentoCaixa, st.sis06_tipoplanodeconta TipoPlanoDeConta FROM dbo.sis06_transacoes st ";
        }



        /// <summary>
        /// Both collections start as empty HashSets, so a new instance never exposes them as null.
        /// </summary>
        public virtual ICollection<REL32_SIS06XAUX03> Cfops { get; set; } = new HashSet<REL32_SIS06XAUX03>();

        public virtual ICollection<REL35_FIN08XSIS06> CartoesTransacoes { get; set; } = new HashSet<REL35_FIN08XSIS06>();
    }
}
