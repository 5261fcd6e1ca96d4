/*
 * Reads daily chart-of-accounts balances, the movements behind them and a paged daily summary list
 * from SQL, using the query helpers of the base repository. GetSaldoDia returns one day's
 * per-account balances for a company, and GetSaldoDiaDetalhes drills into one account's movements
 * on a given day. ODataList builds a company-filtered SQL text over a view and passes it, with the
 * OData options, to ToODataSource. The methods share no state beyond the base context, so they can
 * be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http.OData;
using System.Web.Http.OData.Query;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Financeiro.Lists;
using FenteDex.EFModel;
using FenteDex.Library.BaseObjects;

namespace FenteDex.Repository.Financeiro
{
    public class GerenciadorFinanceiroRepository : RepositoryBase<PlanoDeContaSaldo>
    {
        public GerenciadorFinanceiroRepository() : base()
        {
        }
        /// <summary>
        /// Passing null leaves the choice of context to the base constructor.
        /// </summary>
        public GerenciadorFinanceiroRepository(ModelDb modelcontext = null) : base(modelcontext)
        {
        }

        public IEnumerable<PlanoDeContaSaldo> GetSaldoDia(string empresaid, DateTime data, bool considerarZerados = true)
        {
            // The LEFT JOIN keeps every account even without balance rows for that day, and ISNULL
            // turns the missing amounts into 0. Because the inner query also groups by
            // conciliation date, note and user, an account can come back once per distinct
            // combination of those values.
            string query = "SELECT fp.fin01_id ContaId, fp.fin01_descricao ContaDescricao, saldos.DataConciliacao, saldos.Observacao, " +
                "ISNULL (saldos.SaldoInicialCredito, 0) SaldoInicialCredito, ISNULL (saldos.TotalCredito, 0) TotalCredito, " +
                "ISNULL (saldos.SaldoFinalCredito, 0) SaldoFinalCredito, ISNULL (saldos.SaldoInicialDebito, 0) SaldoInicialDebito, " +
                "ISNULL (saldos.TotalDebito, 0) TotalDebito, ISNULL (saldos.SaldoFinalDebito, 0) SaldoFinalDebito, " +
                "saldos.ConciliacaoUsuarioId, saldos.ConcialicaoUsuario " +
                "FROM fin01_planodecontas fp " +
                "LEFT JOIN (SELECT fps.fin01_id ContaId, fps.fin27_data Data, fps.ent01_empresaid EmpresaId, fps.fin27_datahoraconciliacao DataConciliacao, " +
                "fps.fin27_observacao Observacao, SUM (fps.fin27_saldoinicialcredito) SaldoInicialCredito, SUM (fps.fin27_totalcredito) TotalCredito, " +
                "SUM (fps.fin27_saldofinalcredito) SaldoFinalCredito, SUM (fps.fin27_saldoinicialdebito) SaldoInicialDebito, SUM (fps.fin27_totaldebito) TotalDebito, " +
                "SUM (fps.fin27_saldofinaldebito) SaldoFinalDebito, fps.seg02_id_conciliacao ConciliacaoUsuarioId, su.seg02_login ConcialicaoUsuario " +
                "FROM [fin27_planodecontas-saldos] fps LEFT JOIN seg02_usuarios su ON fps.seg02_id_conciliacao = su.seg02_id " +
                "WHERE fps.ent01_empresaid = @EmpresaId " +
                "AND fps.fin27_data = @Data " +
                "GROUP BY  fps.fin01_id, fps.fin27_data, fps.ent01_empresaid, fps.fin27_datahoraconciliacao, fps.fin27_observacao, fps.seg02_id_conciliacao, " +
                "su.seg02_login) saldos ON saldos.ContaId = fp.fin01_id ORDER BY fp.fin01_id;"
            ;
            // A null company id is sent as an empty string, and data.Date drops the time (14:30
            // becomes midnight) so the equality with fin27_data matches the whole day.
            var result = Query<PlanoDeContaSaldo>(query, new { EmpresaId = empresaid ?? string.Empty, Data = data.Date });
            if (!considerarZerados)
            {
                // Filters in memory on movement totals, not balances: an account with credit 0 and
                // debit 0 is dropped even if its initial balance is nonzero, while credit 0 and
                // debit 15 is kept.
                result = result.Where(w => w.TotalCredito > 0 || w.TotalDebito > 0);
            }
            return result;
        }
        public IEnumerable<dynamic> GetSaldoDiaDetalhes(string planoContaId, DateTime data)
        {
            // Only the account id and the day filter movements, with no company condition. Any
            // fin14_tipo other than 'C', null included, is shown as 'Débito', and FORMAT returns
            // date and hour as text.
            string query = "SELECT " +
                " fm.fin14_id Id ,fm.fin14_anterior Anterior " +
                ",FORMAT(fm.fin14_datahoramovimento, 'dd/MM/yyyy') Data " +
                ",fm.ent01_empresaid EmpresaId " +
                ",fm.fin14_historico Historico " +
                ",FORMAT(fm.fin14_datahoramovimento, 'HH:mm') Hora " +
                ",fm.fin14_origemid OrigemId " +
                ",CASE WHEN (fm.fin14_tipo = 'C') " +
                "THEN 'Crédito' " +
                "ELSE 'Débito' " +
                "END Tipo " +
                ",fm.fin14_valor Valor " +
                ",fm.fin14_observacao Observacao " +
                ",fm.fin14_partida Partida " +
                ",st.sis06_descricao Transacao " +
                ",fm.sis06_id TransacaoId " +
                "FROM dbo.fin14_movimentacoespc fm " +
                "INNER JOIN dbo.sis06_transacoes st ON st.sis06_id = fm.sis06_id " +
                "WHERE fm.fin01_id = @PlanoContaId " +
                "AND CAST(fm.fin14_datahoramovimento AS DATE) = @Data";
            return Query<dynamic>(query, new { PlanoContaId = planoContaId ?? string.Empty, Data = data.Date });
        }
        public ODataSource<PlanoDeContaSaldoList> ODataList(ODataQueryOptions<PlanoDeContaSaldoList> options, string empresaid)
        {
            // The company id is inlined into the SQL text with single quotes doubled, so a'b
            // becomes 'a''b'.
            string query = "SELECT vlgf.Data, vlgf.EmpresaId, vlgf.ResultadoDia, vlgf.ResultadoAcumulado, vlgf.TotalCredito, vlgf.TotalDebito, vlgf.DataConciliacao, " +
                "vlgf.UsuarioConciliacao, vlgf.Partida, vlgf.PossuiEventos, vlgf.PossuiObservacao " +
                "FROM View_List_GerenciadorFinanceiro vlgf " +
                "WHERE vlgf.EmpresaId = '" + (empresaid ?? string.Empty).Replace("'", "''") + "'";
            // Filtering, ordering and paging from the options are left to ToODataSource over this
            // base query.
            return ToODataSource<PlanoDeContaSaldoList>(query, options);
        }

    }
}
