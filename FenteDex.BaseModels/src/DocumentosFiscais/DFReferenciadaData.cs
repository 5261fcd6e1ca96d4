/*
 * Proxy grouping a station, an optional client, a holding, an Ids string, a recipient Nominal,
 * observations and origin for a referenced-document operation.
 */
using System;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais
{
    public class DFReferenciadaData : EntityProxyBase
    {
        public string EstacaoId { get; set; }
        public Guid? ClienteId { get; set; }
        public Guid HoldingId { get; set; }
        public string Ids { get; set; }
        public Nominal Destinatario { get; set; }
        public string Observacoes { get; set; }
        public string Origem { get; set; }
    }
}
