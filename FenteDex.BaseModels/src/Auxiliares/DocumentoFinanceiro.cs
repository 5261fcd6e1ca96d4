/*
 * Entity for a type of financial document, with flags that drive title generation, receipts,
 * current-account movement, negotiation and POS use, a grouping link to another document, and a
 * static builder for SQL text.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{ 
    public class DocumentoFinanceiro : EntityBase
    {
        public string Id { get; set; }
        public string Descricao { get; set; }
        public bool Desativado { get; set; }
        public bool DetalharMovimento { get; set; }
        public bool GeraTituloFinanceiro { get; set; }
        public bool ExigeAutorizacaoOffline { get; set; }
        public bool ExigeNegociacao { get; set; }
        public string IdAgrupador { get; set; }
        public bool ImprimeRecibo { get; set; }
        public bool JustificaCancelamento { get; set; }
        public bool MovimentaContaCorrente { get; set; }
        public string Nome { get; set; }
        public bool OcultarNaNegociacao { get; set; }
        public bool PermitidoPDV { get; set; }
        public bool PossuiComprovante { get; set; }
        public string TipoBaixa { get; set; }
        public string TipoPagamentoDFe { get; set; }
        /// <summary>
        /// Self-typed navigation, so one document can point at another as its grouper.
        /// </summary>
        public virtual DocumentoFinanceiro DocumentoFinanceiroAgrupador { get; set; }

        /// <summary>
        /// Returns a SELECT over aux10_documentosfinanceiros aliased ad that maps a subset of
        /// columns to property names. Desativado, DetalharMovimento, ExigeNegociacao,
        /// JustificaCancelamento and OcultarNaNegociacao are not selected, so rows read through it
        /// leave them unset. The text ends after the alias with a space, ready for a WHERE or JOIN.
        /// </summary>
        public static string GetSqlQuery()
        {
            return "SELECT ad.aux10_id Id, " +
                "ad.aux10_descricao Descricao, " +
                "ad.aux10_idagrupador IdAgrupador, " +
                "ad.aux10_geratitulofinanceiro GeraTituloFinanceiro, " +
                "ad.aux10_exigeautorizacaooffline ExigeAutorizacaoOffline, " +
                "ad.aux10_imprimerecibo ImprimeRecibo, " +
                "ad.aux10_nome Nome, " +
                "ad.aux10_movimentacontacorrente MovimentaContaCorrente, " +
                "ad.aux10_permitidopdv PermitidoPDV, " +
                "ad.aux10_possuicomprovante PossuiComprovante, " +
                "ad.aux10_tipobaixa TipoBaixa , " +
                "ad.aux10_tipopagamentodfe TipoPagamentoDFe " +
                "FROM aux10_documentosfinanceiros ad ";
        }
    }
}
