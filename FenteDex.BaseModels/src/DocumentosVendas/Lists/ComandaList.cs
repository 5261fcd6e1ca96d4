/*
 * A flat row for listing comandas, holding only scalar summary fields such as code, situation,
 * total and seller name instead of DVInformacao's nested graph.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas.Lists
{
    public class ComandaList : ListBase
    {
        public long Id { get; set; }
        public string Codigo { get; set; }
        public DateTime DataHoraMovimento { get; set; }
        public Guid EmpresaId { get; set; }
        public int Situacao { get; set; }
        public decimal Total { get; set; }
        public string TransacaoId { get; set; }
        public Guid VendedorId { get; set; }
        public string VendedorNome { get; set; }
    }
}
