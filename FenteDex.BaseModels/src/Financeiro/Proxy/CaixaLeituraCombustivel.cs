using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Representa a leitura de um bico.
    /// </summary>
    public class CaixaLeituraCombustivel : EntityProxyBase
    {
        /// <summary>
        /// ID do bico controlado pelo caixa.
        /// </summary>
        public long BicoId { get; set; }

        /// <summary>
        /// Leitura do bico na abertura.
        /// </summary>
        public decimal Abertura { get; set; }

        /// <summary>
        /// Alias.
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// Valor de afericao realizados.
        /// </summary>
        public decimal Afericao { get; set; }

        /// <summary>
        /// Valor de ajuste no caixa. (+)
        /// </summary>
        public decimal Ajuste { get; set; }

        /// <summary>
        /// Número do bico.
        /// </summary>
        public string BicoNumero { get; set; }

        /// <summary>
        /// Número da bomba do bico.
        /// </summary>
        public long Bomba { get; set; }

        /// <summary>
        /// Id do caixa.
        /// </summary>
        public long CaixaId { get; set; }

        /// <summary>
        /// Codigo do monitor no caixa.
        /// </summary>
        public string CodigoMonitor { get; set; }

        /// <summary>
        /// Descrição do combustível.
        /// </summary>
        public string Combustivel { get; set; }

        /// <summary>
        /// Custo médio do combustível no momento da venda.
        /// </summary>
        public decimal CustoMedio { get; set; }

        /// <summary>
        /// Destino do abastecimento na venda.
        /// </summary>
        public string DestinoRegistro { get; set; }

        /// <summary>
        /// Leitura do bico no fechamento.
        /// </summary>
        public decimal Fechamento { get; set; }

        /// <summary>
        /// Indica se inseriu abastecimento no fluxo de caixa.
        /// </summary>
        public bool InsercaoAbastecimento { get; set; }

        /// <summary>
        /// Endereço do monitor.
        /// </summary>
        public string MonitorEndereco { get; set; }

        /// <summary>
        /// Id da conta corrente do monitor.
        /// </summary>
        public Guid? MonitorId { get; set; }

        /// <summary>
        /// Origem que inseriu o registro.
        /// </summary>
        public string OrigemRegistro { get; set; }

        /// <summary>
        /// Id do produto associado ao bico do caixa.
        /// </summary>
        public long ProdutoId { get; set; }

        /// <summary>
        /// Tanque de abastecimento associado ao bico.
        /// </summary>
        public string Tanque { get; set; }
        
        /// <summary>
        /// Volume baixo ao fechar o caixa.
        /// </summary>
        public Guid? VolumeId { get; set; }

        /// <summary>
        /// Volume baixado ao fechar o caixa.
        /// </summary>
        public decimal? VolumeBaixado { get; set; }

        /// <summary>
        /// Valor do volume calculado pelo PDV.
        /// </summary>
        public decimal? VolumeCalculado { get; set; }

        /// <summary>
        /// Volume vendido pelo bico.
        /// </summary>
        public decimal VolumeVendido { get; set; }

        /// <summary>
        /// Valor por litro.
        /// </summary>
        public decimal VPL { get; set; }

        /// <summary>
        /// Valor total vendido pelo bico.
        /// </summary>
        public decimal ValorTotal { get; set; }
    }
}
