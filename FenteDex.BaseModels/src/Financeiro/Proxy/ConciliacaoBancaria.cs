using FenteDex.Library.BaseObjects;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Conciliação de uma conta corrente: itens do extrato e movimentos de conta vinculados a eles.
    /// ContaCorrenteId é string aqui.
    /// </summary>
    public class ConciliacaoBancaria : EntityProxyBase
    {
        /// <summary>
        /// Id da conta corrente.
        /// </summary>
        public string ContaCorrenteId { get; set; }

        /// <summary>
        /// Lista de itens da grid do extrato.
        /// </summary>
        public List<ExtratoBancarioItem> ItensExtrato { get; set; }

        /// <summary>
        /// Lista de itens vinculados.
        /// </summary>
        public List<MovimentacaoCC> ItensVinculados { get; set; }
    }
}
