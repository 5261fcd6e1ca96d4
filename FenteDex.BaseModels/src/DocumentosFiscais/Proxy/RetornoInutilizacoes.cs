/*
 * Proxy for an inutilização return: protocol, optional processing date and message text.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais.Proxy
{
    /// <summary>
    /// Proxy do RetornoInutilizacoes
    /// </summary>
    public class RetornoInutilizacoes : EntityProxyBase
    {
        #region Propriedades

        public string Protocolo { get; set; }

        /// <summary>
        /// Null when no processing date was returned.
        /// </summary>
        public DateTime? DataProcessamento { get; set; }

        public string MensagemRetorno { get; set; }

        #endregion Propriedades
    }
}
