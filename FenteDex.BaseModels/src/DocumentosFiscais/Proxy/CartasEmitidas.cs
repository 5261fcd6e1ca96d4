/*
 * Proxy for one issued letter tied to an access key, with its correction text, timestamps and
 * protocols; DFeCartaCorrecao keeps a list of these.
 */
using System;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Converters;

namespace FenteDex.BaseModels.DocumentosFiscais.Proxy
{
    /// <summary>
    /// Proxy do CartasEmitidas
    /// </summary>
    public class CartasEmitidas : EntityProxyBase
    {
        #region Propriedades

        public string ChaveAcesso { get; set; }

        public string Correcao { get; set; }

        public DateTime DataHoraEmissao { get; set; }

        /// <summary>
        /// Not nullable, so a missing return time shows as DateTime.MinValue instead of null.
        /// </summary>
        public DateTime DataHoraRetorno { get; set; }

        public string Protocolo { get; set; }

        public string ProtocoloCancelamentoExt { get; set; }

        #endregion Propriedades

    }
}
