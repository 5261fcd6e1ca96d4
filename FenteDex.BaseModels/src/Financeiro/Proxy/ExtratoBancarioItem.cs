using System;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Transação de um extrato bancário. Credito e Debito são flags independentes, então a classe
    /// aceita as duas verdadeiras ou as duas falsas.
    /// </summary>
    public class ExtratoBancarioItem
    {
        /// <summary>
        /// ID com a ref. no extrato
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Movimento de entrada.
        /// </summary>
        public bool Credito { get; set; }

        /// <summary>
        /// Data da Conciliação.
        /// </summary>
        public DateTime? DataConciliacao { get; set; }

        /// <summary>
        /// Data do lançamento.
        /// </summary>
        public DateTime DataHora { get; set; }

        /// <summary>
        /// Movimento de saída.
        /// </summary>
        public bool Debito { get; set; }

        /// <summary>
        /// Descrição adicional da transacao (no caso do sicoob o historico da transação + transacao)
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// Número do documento no banco.
        /// </summary>
        public string Documento { get; set; }

        /// <summary>
        /// ID da CC já conciliada.
        /// </summary>
        public string DocumentoConciliacaoId { get; set; }

        /// <summary>
        /// Flag auxiliar para deixar os items selecionados para conciliação automática. (UI)
        /// </summary>
        public bool Selecionado { get; set; }

        /// <summary>
        /// Tipo da transação.
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// ID do usuário que realizou a conciliação.
        /// </summary>
        public Guid? UsuarioConciliacaoId { get; set; }

        /// <summary>
        /// Valor da transação.
        /// </summary>
        public double Valor { get; set; }
    }
}
