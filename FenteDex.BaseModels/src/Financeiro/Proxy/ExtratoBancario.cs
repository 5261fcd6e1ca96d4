using System;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Extrato bancário lido de um OFX, com período, saldos, totais, erros de leitura e transações.
    /// </summary>
    public class ExtratoBancario
    {
        /// <summary>
        /// ID na entidade do banco
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Número da agência do banco
        /// </summary>
        public string Agencia { get; set; }

        /// <summary>
        /// ID do banco
        /// </summary>
        public string BancoId { get; set; }

        /// <summary>
        /// Nome do banco
        /// </summary>
        public string BancoNome { get; set; }

        /// <summary>
        /// ID da conta do banco
        /// </summary>
        public int ContaId { get; set; }

        /// <summary>
        /// Número da conta do banco
        /// </summary>
        public string Conta { get; set; }

        /// <summary>
        /// Data inicial do extrato
        /// </summary>
        public DateTime DataInicial { get; set; }

        /// <summary>
        /// Data final do extrato
        /// </summary>
        public DateTime DataFinal { get; set; }

        /// <summary>
        /// Saldo inicial
        /// </summary>
        public double SaldoInicial { get; set; }

        /// <summary>
        /// Saldo final
        /// </summary>
        public double SaldoFinal { get; set; }

        /// <summary>
        /// Valor total de crédito
        /// </summary>
        public double TotalCredito { get; set; }

        /// <summary>
        /// Valor total de débito
        /// </summary>
        public double TotalDebito { get; set; }

        /// <summary>
        /// Lista de erros do OFX
        /// </summary>
        public List<string> Erros { get; set; }

        /// <summary>
        /// Lista de transaçãoe
        /// </summary>
        public List<ExtratoBancarioItem> Transacoes { get; set; }
    }
}
