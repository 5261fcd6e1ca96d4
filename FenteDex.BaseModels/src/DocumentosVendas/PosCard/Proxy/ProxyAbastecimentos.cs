/*
 * Plain data shape for one fueling record: code, nozzle, description, employee, product, current
 * stock, date and time, quantity, value and two flags.
 */
using System;

namespace FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy
{
    public class ProxyAbastecimentos
    {
        /// <summary>
        /// Codigo is a long here, while ProxyBicos and ProxyBombas use string codes.
        /// </summary>
        public long Codigo { get; set; }

        public string Bico { get; set; }

        public string Descricao { get; set; }

        public string IDFuncionario { get; set; }

        public string IdProduto { get; set; }

        public decimal QtdeEstoqueAtual { get; set; }

        /// <summary>
        /// Data e Hora do Abastecimento
        /// </summary>
        public DateTime DataHora { get; set; }

        /// <summary>
        /// Quantidade Abastecida
        /// </summary>
        public decimal Qtde { get; set; }

        /// <summary>
        /// Valor Abastecido
        /// </summary>
        public decimal Valor { get; set; }

        public bool IsUtilizado { get; set; }

        public bool IsCartaoCoringa { get; set; }
    }
}
