/*
 * Proxy for a credit account with code, description, company id and a Tipo string; its empty
 * constructor leaves all properties at their defaults.
 */
using System;

using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    public class ContaCreditoEmHaver : EntityProxyBase
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public Guid EmpresaId { get; set; }
        public string Tipo { get; set; }
        #region structors

        public ContaCreditoEmHaver()
        {
        }        

        #endregion
    }


}
