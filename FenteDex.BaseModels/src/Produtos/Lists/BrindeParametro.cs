/*
 * Gift parameters for one company, keyed by an integer id and a company Guid.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Lists
{
    public class BrindeParametro : ListBase
    {
        public int Id { get; set; }
        public Guid EmpresaId { get; set; }
        public bool Desativado { get; set; }
        public bool PermiteDistribuicaoAvulsa { get; set; }
        public string TipoBonificacao { get; set; }
        /// <summary>
        /// Points are whole integers and the monetary value is decimal, and a row carries both.
        /// </summary>
        public int ValorEmPontos { get; set; }
        public bool PermitirUtilizarValidade { get; set; }
        public int ValidadeEmDias { get; set; }
        public bool DistribuicaoPorMultiplo { get; set; }
        public bool GeraFinanceiro { get; set; }
        public decimal ValorMonetario { get; set; }
        public bool SomenteCliente { get; set; }
    }
}
