/*
 * Row shape for listing transfers, with origin and destination stock names as text, both company
 * keys, an optional DfeId and an item count.
 */
using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Estoques.Lists
{
    public class TransferenciaEstoqueList : ListBase
    {
        public string Id { get; set; }
        public DateTime Data { get; set; }
        public long? DfeId { get; set; }
        public Guid EmpresaId { get; set; }
        public Guid EmpresaDestinoId { get; set; }
        public string EstoqueOrigem { get; set; }
        public string EstoqueDestino { get; set; }
        public int Items { get; set; }
    }
}
