/*
 * Carries an adjustment to a cash entry: the new Valor beside ValorOriginal and SaldoCaixa, with
 * the cash, document, company, operator, type and changing-user ids.
 */
using FenteDex.Library;
using FenteDex.Library.BaseObjects;

namespace Evnobex.BaseModels.Financeiro.Proxy
{
    public class CaixaVendaLancamentoAjuste : EntityBase
    {
        #region Propriedades

        /// <summary>
        /// CaixaId is an int here but a long on CaixaDetalhesDocFin.
        /// </summary>
        public int CaixaId { get; set; }

        public string DocumentoFinanceiroId { get; set; }

        public string EmpresaId { get; set; }

        public string Observacao { get; set; }

        public string OperadorId { get; set; }

        public string TipoId { get; set; }

        public string UsuarioAlteracaoId { get; set; }

        public decimal Valor { get; set; }

        public decimal ValorOriginal { get; set; }

        public decimal SaldoCaixa { get; set; }

        #endregion
    }
}
