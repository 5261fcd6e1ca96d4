/*
 * Cash register data for POS: code, shift, opening date and time, multi-register group and nozzle
 * lists as strings, and a cashier flag.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy.POS
{
    public class CaixaInfoPOS : EntityProxyBase
    {
        public long Codigo { get; set; }
        public int Turno { get; set; }
        /// <summary>
        /// Opening date and time sit in two DateTime fields, so callers combine them as needed.
        /// </summary>
        public DateTime Data_Abertura { get; set; }
        public DateTime Hora_Abertura { get; set; }
        public string Multicaixa_Grupos { get; set; }
        public string Multicaixa_Bicos { get; set; }
        public bool IsCaixeiro { get; set; }
        #region structors

        public CaixaInfoPOS()
        {
        }        

        #endregion
    }
}
