/*
 * Proxy row returned by a search for documents to reference, carrying sale code and id, movement
 * date, recipient name and optional id, model, number, series and value.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais
{
    public class DFRefSearchResult : EntityProxyBase
    {
        public long Id { get; set; }
        public string CodigoVenda { get; set; }
        public DateTime DataMovimento { get; set; }
        public string Destinatario { get; set; }
        public Guid? DestinatarioId { get; set; }
        public string IdVenda { get; set; }
        public string Modelo { get; set; }
        public string Numero { get; set; }
        public string Serie { get; set; }
        public decimal Valor { get; set; }
    }
}
