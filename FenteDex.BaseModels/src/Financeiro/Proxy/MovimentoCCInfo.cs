/*
 * Describes one current-account movement with its attendant, customer, vehicle, account limit and
 * previous balance, company and value. It also carries the ticket splits of that value and its
 * negotiations.
 */
using FenteDex.BaseModels.Entidades.Proxy;
using FenteDex.Library.BaseObjects;
using System;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    public class MovimentoCCInfo : EntityProxyBase
    {
        public long Id { get; set; }

        public Guid AtendenteId { get; set; }

        public string AtendenteNome { get; set; }

        public string Carro { get; set; }

        public string ClienteCodigo { get; set; }

        public string ClienteNome { get; set; }

        public DateTime Data { get; set; }

        public string ContaCodigo { get; set; }

        public string ContaDescricao { get; set; }

        public decimal ContaLimite { get; set; }

        public decimal ContaSaldoAnterior { get; set; }

        public string DocumentoFinanceiro { get; set; }

        public Guid EmpresaId { get; set; }

        /// <summary>
        /// EntidadeId is nullable, unlike EmpresaId, so a movement may have no entity set.
        /// </summary>
        public Guid? EntidadeId { get; set; }

        public string Historico { get; set; }

        /// <summary>
        /// KM is nullable, so a movement may have none.
        /// </summary>
        public int? KM { get; set; }

        public string Motorista { get; set; }

        public string Placa { get; set; }

        public string Ticket { get; set; }

        public decimal Valor { get; set; }

        public EmpresaInfo EmpresaInfo { get; set; }

        #region [ Propriedades adicionada para consultar Relacinamentos Movimento CC no Asp ]

        /// <summary>
        /// Starts as an empty list, so splits can be added or enumerated without a null check;
        /// Negociacao has no initializer and stays null until set.
        /// </summary>
        public ICollection<MovimentoCCInfoDivisao> ValoresDivisao { get; set; } = new List<MovimentoCCInfoDivisao>();

        public ICollection<FinanceiroNegociacao> Negociacao { get; set; }

        #endregion
    }
}
