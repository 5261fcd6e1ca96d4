using System;
using System.Collections.Generic;

namespace FenteDex.Library.DataObjects.MQProxys.Monitor
{
    /// <summary>
    /// Bicos de um monitor enviados para sincronização.
    /// </summary>
    public class BicosSync
    {
        public Guid MonitorId { get; set; }

        public string ClienteId { get; set; }

        /// <summary>
        /// Not initialized here, so it stays null when the payload has no nozzles.
        /// </summary>
        public IEnumerable<BicosSyncData> Bicos { get; set; }
    }

    public class BicosSyncData
    {
        public int Id { get; set; }

        public string CodigoMonitor { get; set; }

        public bool Desativado { get; set; }

        public string Descricao { get; set; }

        public int EscalaQuantidade { get; set; }

        public int EscalaValorUnitario { get; set; }

        public string NumeroBico { get; set; }

        public int ProdutoId { get; set; }

        /// <summary>
        /// Three prices per nozzle, Preco0 to Preco2, kept as decimal so amounts don't pick up
        /// binary rounding.
        /// </summary>
        public decimal Preco0 { get; set; }

        public decimal Preco1 { get; set; }

        public decimal Preco2 { get; set; }
    }
}
