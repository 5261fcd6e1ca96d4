using System;
using System.Collections.Generic;

namespace FenteDex.Library.DataObjects.MQProxys.Monitor
{
    /// <summary>
    /// Cartões identificadores (identfid) de um monitor para sincronização.
    /// </summary>
    public class IdentficadorSyncData
    {
        public Guid MonitorId { get; set; }

        public string ClienteId { get; set; }

        /// <summary>
        /// Not initialized here; null when no cards are sent.
        /// </summary>
        public IEnumerable<IdentficadorSyncCartaoData> Cartoes { get; set; }
    }

    public class IdentficadorSyncCartaoData
    {
        public string CartaoId { get; set; }

        public bool Desativado { get; set; }

        /// <summary>
        /// Non-nullable, so a card without an employee carries Guid.Empty.
        /// </summary>
        public Guid FuncionarioId { get; set; }

        public string FuncionarioNome { get; set; }

        public string Nivel { get; set; }

        public string Permissao { get; set; }

        /// <summary>Posição do cartão na memória do concentrador.</summary>
        public string PosicaoMemoria { get; set; }

        public int QtdeAbastecimentoAberto { get; set; }
    }
}
