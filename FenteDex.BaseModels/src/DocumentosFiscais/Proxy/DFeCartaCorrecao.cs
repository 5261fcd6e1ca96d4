/*
 * Proxy for a fiscal document with its key, date, model, operation nature, number, series and
 * value, plus the letters already issued for it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library;
using FenteDex.Library.BaseObjects;
using FenteDex.Library.Converters;

namespace FenteDex.BaseModels.DocumentosFiscais.Proxy
{
    /// <summary>
    /// Proxy do DFeCartaCorrecao
    /// </summary>
    public class DFeCartaCorrecao : EntityProxyBase
    {
        #region Propriedades

        public long Id { get; set; }

        public string ChaveAcesso { get; set; }

        public DateTime DataHoraEmissao { get; set; }

        public string Modelo { get; set; }

        public string NaturezaOperacao { get; set; }

        public string Numero { get; set; }

        public string Serie { get; set; }

        /// <summary>
        /// Valor is decimal here, while the totals in DocumentoFiscalList are double.
        /// </summary>
        public decimal Valor { get; set; }

        /// <summary>
        /// No initializer, so it is null until assigned; callers must handle both null and empty.
        /// </summary>
        public List<CartasEmitidas> CartasEmitidas { get; set; }
        #endregion Propriedades

    }
}
