/*
 * Data-only record with a long Codigo, string ids for nozzle, employee and product, a timestamp,
 * decimal quantities and value, and two flags.
 */
using System;

namespace FenteDex.Library.DataObjects.MQProxys.Monitor
{
    public class ProxyAbastecimento
    {
        public long Codigo { get; set; }
        public string Bico { get; set; }
        public string Descricao { get; set; }
        public string IDFuncionario { get; set; }
        public string IdProduto { get; set; }
        public decimal QtdeEstoqueAtual { get; set; }
        public DateTime DataHora { get; set; }
        /// <summary>
        /// Qtde and Valor are decimal, while AbastecimentoList holds its quantities and values as
        /// double, so copying between them needs an explicit conversion.
        /// </summary>
        public decimal Qtde { get; set; }
        public decimal Valor { get; set; }
        public bool IsUtilizado { get; set; }
        public bool IsCartaoCoringa { get; set; }
    }
}
