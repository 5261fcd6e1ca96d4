/*
 * A flat row for listing sale documents, combining sale, client, seller, point-of-sale and fiscal
 * document fields in one record without nested objects.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas.Lists
{
    public class DocumentoVendaList : ListBase
    {
        public long Id { get; set; }
        public bool AlteradoManutencaoCaixa { get; set; }
        public string Bloqueado { get; set; }
        public string ClienteCodigo { get; set; }
        public string ClienteDescricao { get; set; }
        public Guid ClienteId { get; set; }
        public string Codigo { get; set; }
        public string CodigoPDV { get; set; }
        /// <summary>
        /// Date and time are held separately, with the time as text, unlike DVInformacao's single
        /// DataHoraMovimento.
        /// </summary>
        public DateTime DataMovimento { get; set; }
        public string DFeId { get; set; }
        public string DFeSituacao { get; set; }
        public string HoraMovimento { get; set; }
        public Guid EmpresaId { get; set; }
        public bool Entrega { get; set; }
        public bool Fatura { get; set; }
        public string Modelo { get; set; }
        public int NominalId { get; set; }
        public string Numero { get; set; }
        public string NumeroNF { get; set; }
        public bool SaidaABSTeclado { get; set; }
        public string Serie { get; set; }
        /// <summary>
        /// Situacao is text here, while DVInformacao stores it as a short.
        /// </summary>
        public string Situacao { get; set; }
        public string Tipo { get; set; }
        public string TipoOperacao { get; set; }
        public string TransacaoId { get; set; }
        /// <summary>
        /// This total is a double, whereas DVTotal keeps its totals as decimal, so assigning one
        /// from the other needs an explicit cast.
        /// </summary>
        public double TotalDocumento { get; set; }
        public Guid VendedorId { get; set; }
        public string VendedorNome { get; set; }
        public bool Viagem { get; set; }
        public string ViewId { get; set; }
    }
}
