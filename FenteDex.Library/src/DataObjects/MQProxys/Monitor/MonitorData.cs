using System;
using System.Collections.Generic;

namespace FenteDex.Library.DataObjects.MQProxys.Monitor
{
    /// <summary>
    /// Parâmetro de busca pelo id.
    /// </summary>
    public class ClienteParams
    {
        public string IdSearch { get; set; }
    }

    /// <summary>
    /// Comando agendado para o monitor; cada parâmetro vira um agendamento.
    /// </summary>
    public class AgendamentoData
    {
        public string ClienteId { get; set; }

        public string Comando { get; set; }

        /// <summary>
        /// Non-nullable, so an absent value reads as DateTime.MinValue.
        /// </summary>
        public DateTime DataSolicitacao { get; set; }

        public Guid MonitorId { get; set; }

        /// <summary>
        /// Not initialized; null when the command comes with no parameters.
        /// </summary>
        public IEnumerable<string> Parametros { get; set; }

        public decimal Valor { get; set; }
    }

    /// <summary>
    /// Encerrantes de um bico no período.
    /// </summary>
    public class EncerranteInfo
    {
        public string Bico { get; set; }

        public decimal Abertura { get; set; }

        public decimal Fechamento { get; set; }

        public decimal Afericao { get; set; }

        public decimal VPL { get; set; }

        public decimal VolumeBaixado { get; set; }

        public decimal VolumeDiferenca { get; set; }
    }

    /// <summary>
    /// Descarga de combustível lida do medidor de tanque.
    /// </summary>
    public class DescarregamentoProxy
    {
        public long Id { get; set; }

        public string StringDescarga { get; set; }

        public Guid VolumeId { get; set; }

        /// <summary>
        /// The three timestamps are non-nullable; a missing one reads as DateTime.MinValue.
        /// </summary>
        public DateTime DataHora_Captura { get; set; }

        public DateTime DataHora_Inicio { get; set; }

        public DateTime DataHora_Fim { get; set; }

        /// <summary>
        /// Readings come in _Inicio and _Fim pairs, one for each end of the unloading.
        /// </summary>
        public decimal Altura_Produto_Inicio { get; set; }

        public decimal Altura_Produto_Fim { get; set; }

        public decimal Temperatura_Inicio { get; set; }

        public decimal Temperatura_Fim { get; set; }

        public decimal Volume_20C_Inicio { get; set; }

        public decimal Volume_20C_Fim { get; set; }

        public decimal Volume_Agua_Inicio { get; set; }

        public decimal Volume_Agua_Fim { get; set; }

        public decimal Volume_Atual_Inicio { get; set; }

        public decimal Volume_Atual_Fim { get; set; }
    }
}
