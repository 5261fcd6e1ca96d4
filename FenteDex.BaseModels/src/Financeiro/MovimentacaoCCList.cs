/*
 * Flat list row for a current account movement, carrying movement, clearing and reconciliation
 * dates, document, origin, amounts, an optional Saldo and a Selecionado flag for picking rows in a
 * list.
 */
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Tipos;
using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro
{
    public class MovimentacaoCCList : ListBase
    {
        public long Id { get; set; }

        /// <summary>
        /// The setter is private, so only this class or reflection-based code can assign CartaoId.
        /// </summary>
        public int? CartaoId { get; private set; }

        public int ContaCorrenteId { get; set; }

        public DateTime Data { get; set; }

        public DateTime? DataCompensacao { get; set; }

        public DateTime? DataConciliacao { get; set; }

        public bool DetalhaMovimento { get; set; }

        public int? DfeId { get; set; }

        public string DocumentoFinanceiroId { get; set; }

        public string DocumentoFinanceiroNome { get; set; }

        public Guid EmpresaId { get; set; }

        public string Fatura { get; set; }

        public string Historico { get; set; }

        public string NSU { get; set; }

        public string Origem { get; set; }

        public string OrigemId { get; set; }

        /// <summary>
        /// Nullable, so a row may carry no balance at all.
        /// </summary>
        public decimal? Saldo { get; set; }

        public bool Selecionado { get; set; }

        public string Situacao { get; set; }

        public string Ticket { get; set; }

        public string Tipo { get; set; }

        public Guid? UsuarioEstornoId { get; set; }

        public decimal Valor { get; set; }

        public string ValoresDivisao { get; set; }
    }

}
