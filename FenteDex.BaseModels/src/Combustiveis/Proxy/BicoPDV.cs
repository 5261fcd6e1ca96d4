/*
 * Snapshot of a nozzle for a PDV, joining nozzle, pump, monitor, tank and product data with price,
 * scales, running totals and last fueling values; the class only stores them and computes nothing.
 */
using System;

namespace FenteDex.BaseModels.Combustiveis.Proxy
{
    public class BicoPDV
    {
        public int BicoId { get; set; }
        public int PDVId { get; set; }
        public string BicoNumero { get; set; }
        /// <summary>
        /// Bomba is an int here, while BicoCombustivelList exposes Bomba as a string.
        /// </summary>
        public int Bomba { get; set; }
        public string CodigoMonitor { get; set; }
        public string Descricao { get; set; }
        public int EscalaQuantidade { get; set; }
        public int EscalaValorUnitario { get; set; }
        public bool InsercaoAbastecimento { get; set; }
        public string MonitorEndereco { get; set; }
        /// <summary>
        /// Monitor, tank and volume are keyed by Guid, while nozzle, PDV and product use int.
        /// </summary>
        public Guid MonitorId { get; set; }
        public string OrigemRegistro { get; set; }
        public string ProdutoCodigo { get; set; }
        public string ProdutoDescricao { get; set; }
        public int ProdutoId { get; set; }
        public string ProdutoUnidadeId { get; set; }
        /// <summary>
        /// Money and quantity fields use decimal, unlike the double prices in BicoCombustivelList.
        /// </summary>
        public decimal PrecoVenda { get; set; }
        public int Status { get; set; }
        public string Tanque { get; set; }
        public Guid TanqueId { get; set; }
        public decimal TotalQuantidade { get; set; }
        public decimal TotalValor { get; set; }
        public decimal UltimoEncerrante { get; set; }
        public decimal UltimaQuantidade { get; set; }
        public decimal UltimoValor { get; set; }
        public decimal ValorCusto { get; set; }
        public Guid VolumeId { get; set; }
        public decimal VPL { get; set; }
    }
}
