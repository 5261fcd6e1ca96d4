using System;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Classe que represeta os lançamentos do financeiro com as informações
    /// do caixa do seu operador
    /// </summary>
    public class LancamentoDetalheOperador
    {
        /// <summary>
        /// Identificador do lancamento
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Nivel utilizado nas ações do contexto do fluxo de caixa
        /// </summary>
        public int AcaoCTXLevel { get; set; }

        /// <summary>
        /// Quantidade de anexos relacionados ao lançamento
        /// </summary>
        public int Anexo { get; set; }

        /// <summary>
        /// 1 para checked, 0 para none
        /// </summary>
        public int Checked { get; set; }

        /// <summary>
        /// Data do lançamento
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Nome do funcionário que efetuou o lançamento
        /// </summary>
        public string Funcionario { get; set; }

        /// <summary>
        /// Histórico utilizado em baixas de título
        /// Vendas
        /// Dados no caixa
        /// </summary>
        public string Historico { get; set; }

        /// <summary>
        /// Hora de lançamento do titulo
        /// </summary>
        public string Hora { get; set; }

        /// <summary>
        /// Identificador do Item
        /// </summary>
        public long ItemId { get; set; }

        /// <summary>
        /// Observações do título
        /// </summary>
        public string Observacao { get; set; }

        /// <summary>
        /// Identificador do operador no caixa
        /// </summary>
        public Guid OperadorId { get; set; }

        /// <summary>
        /// Plano de conta utilizado
        /// </summary>
        public string PlanoDeContaId { get; set; }

        /// <summary>
        /// Tipo do título gerado no caixa
        /// </summary>
        public string TipoDescricao { get; set; }

        /// <summary>
        /// Identificador do Tipo do lançamento
        /// </summary>
        public string TipoId { get; set; }

        /// <summary>
        /// Transação utilizada quando o lançamento é de origem de transação
        /// </summary>
        public string TransacaoId { get; set; }

        /// <summary>
        /// Valor final do título
        /// </summary>
        public decimal Valor { get; set; }

        /// <summary>
        /// Valor original do título
        /// </summary>
        public decimal ValorOriginal { get; set; }
    }
}
