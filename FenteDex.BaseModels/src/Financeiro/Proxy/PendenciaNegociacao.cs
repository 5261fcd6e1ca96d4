using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Pagamento de venda pendente de negociação, com caixa de origem, operador da baixa e os
    /// produtos TEF da venda.
    /// </summary>
    public class PendenciaNegociacao : EntityProxyBase
    {
        public long Id { get; set; }

        /// <summary>
        /// PagamentoId é int e é distinto de VendaPagamentoId; não se deve trocar um pelo outro.
        /// </summary>
        public int PagamentoId { get; set; }

        public long CaixaOrigemId { get; set; }

        public string CaixaInfo { get; set; }

        public string Codigo { get; set; }

        public DateTime Data { get; set; }

        public string DFeInfo { get; set; }

        /// <summary>
        /// Id da empresa
        /// </summary>
        public Guid EmpresaId { get; set; }
        
        /// <summary>
        /// Nome do operador da baixa
        /// </summary>
        public string OperadorBaixaNome { get; set; }

        /// <summary>
        /// Id do operador da baixa
        /// </summary>
        public Guid OperadorId { get; set; }

        public string OrigemId { get; set; }

        public string TipoCaixa { get; set; }

        public string TransacaoId { get; set; }

        public decimal Valor { get; set; }

        /// <summary>
        /// Codigo da venda
        /// </summary>
        public string VendaCodigo { get; set; }

        /// <summary>
        /// ID da venda
        /// </summary>
        public long VendaId { get; set; }

        /// <summary>
        /// ID do pagamento da venda
        /// </summary>
        public int VendaPagamentoId { get; set; }

        /// <summary>
        /// Nome do vendedor da venda
        /// </summary>
        public string VendedorNome { get; set; }

        /// <summary>
        /// Descrição dos produtos da venda
        /// </summary>
        public string VendaProdutosTEFDescricoes { get; set; }

        /// <summary>
        /// Codigo dos produtos da venda
        /// </summary>
        public string VendaProdutosTEFCodigos { get; set; }

        /// <summary>
        /// Quantidade dos produtos da venda
        /// </summary>
        public string VendaProdutosTEFQtds { get; set; }

        /// <summary>
        /// Valores dos produtos da venda
        /// </summary>
        public string VendaProdutosTEFValores { get; set; }

        /// <summary>
        /// ID do terminal da venda
        /// </summary>
        public string VendaTerminalId { get; set; }
    }
}
