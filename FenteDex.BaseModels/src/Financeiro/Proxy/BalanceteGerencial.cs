using System;
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Linha do balancete gerencial, que também traz o filtro: empresa, ordenação por partida e só
    /// contas com movimentação.
    /// </summary>
    public class BalanceteGerencial : EntityBase
    {
        /// <summary>
        /// Data da conciliação.
        /// </summary>
        public DateTime DataHoraConciliacao { get; set; }

        /// <summary>
        /// Data de entrada no sistema da movimentação do produto.
        /// </summary>
        public DateTime DataHoraMovimento { get; set; }

        /// <summary>
        /// ID da empresa.
        /// </summary>
        public Guid EmpresaId { get; set; }

        /// <summary>
        /// Se tipo de ordenação é partida.
        /// </summary>
        public bool Partida { get; set; }

        /// <summary>
        /// Detalhamento de movimento.
        /// </summary>
        public ICollection<MovimentacaoPcDetalhada> Detalhamento { get; set; }

        /// <summary>
        /// Indica se é para trazer apenas as contas com movimentações
        /// </summary>
        public bool SomenteComMovimentacao { get; set; }

        /// <summary>
        /// Valor da movimentação.
        /// </summary>
        public decimal Valor { get; set; }

        /// <summary>
        /// Valor acumulado da movimentação em um determinado grupo.
        /// </summary>
        public decimal ValorAcumulado { get; set; }

        /// <summary>
        /// Responsável que executou a partida da movimentação ou a conciliação.
        /// </summary>
        public string Usuario { get; set; }
    }
}
