using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Resumo de uma conta corrente com dia de fechamento da fatura, dia de vencimento, limite e
    /// saldos. Quando a conta pertence a um grupo, ContaIdGrupo e CCGrupoInfo apontam a conta do
    /// grupo.
    /// </summary>
    public class ContaCorrenteInfo : EntityProxyBase
    {
        /// <summary>
        /// ID da conta
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// ID da conta corrente relacionada a entidade caso ela seja do tipo grupo
        /// </summary>
        public int? ContaIdGrupo { get; set; }

        /// <summary>
        /// Código da conta.
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// Conta. Se a entidade não tiver sua descrição é o campo utilizado por padrão
        /// </summary>
        public string Conta { get; set; }

        /// <summary>
        /// Descrição da conta
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// Dia de fechamento da fatura
        /// </summary>
        public int DiaFechamentoFatura { get; set; }

        /// <summary>
        /// Dia de vencimento
        /// </summary>
        public int DiaVencimento { get; set; }

        /// <summary>
        /// Limite
        /// </summary>
        public decimal Limite { get; set; }

        /// <summary>
        /// Saldo atual
        /// </summary>
        public decimal SaldoAtual { get; set; }

        /// <summary>
        /// Saldo de crédito
        /// </summary>
        public decimal SaldoCredito { get; set; }

        /// <summary>
        /// Saldo disponivel
        /// </summary>
        public decimal SaldoDisponivel { get; set; }

        /// <summary>
        /// Dados da conta do grupo, do mesmo tipo desta classe. Pode ficar nulo quando ContaIdGrupo
        /// não estiver preenchido; quem percorre a cadeia deve tratar o nulo.
        /// </summary>
        public ContaCorrenteInfo CCGrupoInfo { get; set; }
    }
}
