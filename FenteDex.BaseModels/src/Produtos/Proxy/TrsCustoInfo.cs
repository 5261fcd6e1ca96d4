/*
 * Header of a cost movement with id, timestamp, company and history, holding its TrsCustoData
 * lines.
 */
using System;
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Proxy
{
    public class TrsCustoInfo : EntityProxyBase
    {
        /// <summary>
        /// Custos starts as an empty list, so enumerating it needs no null check until it is
        /// reassigned.
        /// </summary>
        public TrsCustoInfo()
        {
            Custos = new List<TrsCustoData>();
        }

        public string Id { get; set; }
        public DateTime DataHoraMovimento { get; set; }
        public Guid EmpresaId { get; set; }
        public string Historico { get; set; }

        public IEnumerable<TrsCustoData> Custos { get; set; }
    }
}
