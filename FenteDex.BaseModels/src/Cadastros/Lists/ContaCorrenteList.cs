/*
 * Row for a checking-account list that combines account settings, a limit and four balance figures
 * with data from its entity, such as the city/state text and whether the entity is disabled.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros.Lists
{
    public class ContaCorrenteList : ListBase
    {
        public int Id { get; set; }
        public bool Ativo { get; set; }
        public string CidadeUF { get; set; }
        public string Codigo { get; set; }
        /// <summary>
        /// Nullable, so it stays null when the account has no sharing date.
        /// </summary>
        public DateTime? DataCompartilhamento { get; set; }
        public string Descricao { get; set; }
        public Guid EntidadeId { get; set; }
        public bool EntidadeDesativado { get; set; }
        public double Limite { get; set; }
        /// <summary>
        /// ParentId, both chart-of-accounts ids, TipoEntidadeId and RestritoAOrigemIds are held as
        /// text, not as typed keys.
        /// </summary>
        public string ParentId { get; set; }
        public bool PermiteRequisicao { get; set; }
        public bool PermiteValeCliente { get; set; }
        public bool PermiteValeFrete { get; set; }
        public string PlanoContaCustodiaId { get; set; }
        public string PlanoContaMovimentacaoId { get; set; }
        public bool PixConfigurado { get; set; }
        public bool RestritoAOrigem { get; set; }
        public string RestritoAOrigemIds { get; set; }
        public double SaldoAtual { get; set; }
        public double SaldoCompartilhadoDisponivel { get; set; }
        public double SaldoDisponivel { get; set; }
        public double SaldoLiquido { get; set; }
        public string Tipo { get; set; }
        public string TipoEntidadeId { get; set; }
    }
}
