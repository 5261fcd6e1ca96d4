namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Relacionamento entre uma entidade e uma conta do plano de contas, com o tipo de saldo usado
    /// para a situação.
    /// </summary>
    public class PlanoContaXRelacionamento 
    {
        /// <summary>
        /// EntidadeId é string aqui, não Guid, ao contrário de outros modelos do mesmo namespace.
        /// </summary>
        public string EntidadeId { get; set; }
        
        public string GrupoPC { get; set; }

        /// <summary>
        /// Código da conta.
        /// </summary>
        public string PlanoDeContaDescricao { get; set; }

        /// <summary>
        /// Número da conta.
        /// </summary>
        public string PlanoDeContaId { get; set; }

        /// <summary>
        /// Conta do sistema?
        /// </summary>
        public bool Sistema { get; set; }

        /// <summary>
        /// Descrição do saldo para situação.
        /// </summary>
        public string TipoDescricao { get; set; }

        /// <summary>
        /// ID do tipo de saldo para situação.
        /// </summary>
        public int TipoId { get; set; }
    }
}
