/*
 * Holds cash, original cash and fiscal amounts with a Diferenca for one CaixaId and negotiation
 * type, plus Alterado and Movimentacao flags.
 */
using FenteDex.Library;
using FenteDex.Library.BaseObjects;

namespace Evnobex.BaseModels.Financeiro.Proxy
{
    public class CaixaDetalhesDocFin : EntityBase
    {
        #region Propriedades

        public bool Alterado { get; set; }

        public long CaixaId { get; set; }

        public decimal Diferenca { get; set; }

        public bool Movimentacao { get; set; }

        /// <summary>
        /// Operacao and TipoNegociacao start as empty strings rather than null, while
        /// TipoNegociacaoId has no initializer.
        /// </summary>
        public string Operacao { get; set; } = string.Empty;

        public string TipoNegociacaoId { get; set; }

        public string TipoNegociacao { get; set; } = string.Empty;

        public decimal ValorCaixa { get; set; }

        public decimal ValorCaixaOriginal { get; set; }

        public decimal ValorFiscal { get; set; }

        #endregion
    }
}
