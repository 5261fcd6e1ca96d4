using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Classe que representa um título de um lançamento com seus detalhes
    /// </summary>
    public class DetalhesTituloLancamento : EntityProxyBase
    {
        /// <summary>
        /// Id do título
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Assinatura digital que é armazenada na primeira baixa que é realizado no titulo
        /// </summary>
        public string AssinaturaDigital { get; set; }

        /// <summary>
        /// Número de autorização do titulo no TEF caso ele tenha sido integrado em algum meio de pagamento
        /// </summary>
        public string Autorizacao { get; set; }

        /// <summary>
        /// Descrição do cartão integrado ao título
        /// </summary>
        public string CartaoNome { get; set; }

        /// <summary>
        /// Nome da conta do cliente utilizada
        /// </summary>
        public string Cliente { get; set; }

        /// <summary>
        /// Data de conciliação do título no banco
        /// </summary>
        public DateTime? DataConciliacao { get; set; }

        /// <summary>
        /// Data de lançamento do título
        /// </summary>
        public DateTime DataLancamento { get; set; }

        /// <summary>
        /// Data de pagamento do título
        /// </summary>
        public DateTime? DataPagamento { get; set; }

        /// <summary>
        /// Data de vencimento do título
        /// </summary>
        public DateTime? DataVencimento { get; set; }

        /// <summary>
        /// Identificador do DFE que a origem do título quando integrado com FenteDex desktop
        /// </summary>
        public string DfeId { get; set; }

        /// <summary>
        /// Identificador do documento financeiro que é utilizado no título
        /// </summary>
        public string DocumentoFinanceiroId { get; set; }

        /// <summary>
        /// Identificador das informações do documento financeiro utilizado no título
        /// </summary>
        public long DocumentoFinanceiroInfoId { get; set; }

        /// <summary>
        /// Nome do documento financeiro que é utilizado no título
        /// </summary>
        public string DocumentoFinanceiroNome { get; set; }

        /// <summary>
        /// Código da entidade que recebeu o título
        /// </summary>
        public string EntidadeCodigo { get; set; }

        /// <summary>
        /// Nome da entidade que recebeu o título
        /// </summary>
        public string EntidadeNome { get; set; }

        /// <summary>
        /// Descrição do histórico do título quando for utilizado o documento financeiro
        /// Outros Recebimentos
        /// Outros Pagamentos
        /// Cheques Recebidos
        /// Vales
        /// Descontos
        /// Parcelamento
        /// </summary>
        public string Historico { get; set; }

        /// <summary>
        /// Identificador do NSU da transação que realizou a integração com a Adm
        /// </summary>
        public string NSU { get; set; }

        /// <summary>
        /// Número do título de origem do T1 do qual foi migrado
        /// Id do cheque
        /// </summary>
        public string Numero { get; set; }

        /// <summary>
        /// Título de origem ou algum registro registro no fentedex
        /// </summary>
        public string OrigemId { get; set; }

        /// <summary>
        /// Taxa aplicada sobre o cartão ou o documento financeiro
        /// </summary>
        public decimal Taxa { get; set; }

        /// <summary>
        /// Transação que o título aplicado pelo TEF
        /// </summary>
        public string TransacaoId { get; set; }

        /// <summary>
        /// Valor final do título
        /// </summary>
        public decimal Valor { get; set; }

        /// <summary>
        /// Valor líquido
        /// </summary>
        public decimal ValorLiquido { get; set; }
    }
}
