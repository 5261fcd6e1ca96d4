/*
 * Represents one negotiation entry of a TituloFinanceiroLancamento: the document type used, an
 * optional info record, the amount, a Tipo code and whether a receipt is printed. GetSqlQuery
 * reads it from [fin16_tituloslancamentos-negociacao] together with the document type's
 * description.
 */
using FenteDex.BaseModels.Auxiliares;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class TituloFinanceiroLancamentoNegociacao : EntityBase
    {
        public string DocumentoFinanceiroNome { get; set; }
        public int Id { get; set; }
        public long LancamentoId { get; set; }
        public string DocumentoFinanceiroId { get; set; }
        public long? DocumentoFinanceiroInfoId { get; set; }
        public bool ImprimeRecibo { get; set; }
        public string Tipo { get; set; }
        public decimal Valor { get; set; }
        public virtual DocumentoFinanceiro DocumentoFinanceiro { get; set; }
        public virtual FinanceiroDocumentoInfo DocumentoFinanceiroInfo { get; set; }
        public virtual TituloFinanceiroLancamento Lancamento { get; set; }

        /// <summary>
        /// The INNER JOIN on aux10 drops entries whose document type has no aux10 row.
        /// DocumentoFinanceiroInfo comes back as a single JSON object, or NULL when fin10_id is
        /// NULL.
        /// </summary>
        public static string GetSqlQuery()
        {
            return "SELECT " +
                   "ftn.fin16_id Id, " +
                   "ftn.fin04_id LancamentoId, " +
                   "ftn.aux10_id DocumentoFinanceiroId, " +
                   "ad.aux10_descricao DocumentoFinanceiroNome, " +
                   "ftn.fin10_id DocumentoFinanceiroInfoId, " +
                   $"JSON_QUERY(({FinanceiroDocumentoInfo.GetSqlQuery(false)}WHERE fd.fin10_id = ftn.fin10_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) DocumentoFinanceiroInfo, " +
                   "ftn.fin16_imprimerecibo ImprimeRecibo, " +
                   "ftn.fin16_tipo Tipo, " +
                   "ftn.fin16_valor Valor " +
                   "FROM dbo.[fin16_tituloslancamentos-negociacao] ftn " +
                   "INNER JOIN dbo.aux10_documentosfinanceiros ad ON ad.aux10_id = ftn.aux10_id ";
        }
    }
}
