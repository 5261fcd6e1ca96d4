/*
 * Flat row for the XML document movement report, carrying the identity, access key, dates, entity,
 * status texts, several boolean flags and the monetary totals of one fiscal document.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais.Lists
{
    /// <summary>
    /// Propriedade Lists do Relatorio de Movimentações de Arquivos XML (CTE, NFE, NFCe) - Utilidades/Relatorio Consulta Notas Fiscais
    /// </summary>
    public class DocumentoFiscalList : ListBase
    {
        public long Id { get; set; }
        public string AmbienteSefaz { get; set; }
        public bool CartaCorrecao { get; set; }
        public string ChaveAcesso { get; set; }
        public string CodigoVenda { get; set; }
        /// <summary>
        /// DataChegada and DataEscrituracao are nullable and may be absent, while DataMovimento is
        /// not nullable and holds DateTime.MinValue when never assigned.
        /// </summary>
        public DateTime? DataChegada { get; set; }
        public DateTime? DataEscrituracao { get; set; }
        public DateTime DataMovimento { get; set; }
        public bool Detalhar { get; set; }
        public string EntidadeCodigo { get; set; }
        public string EntidadeDescricao { get; set; }
        /// <summary>
        /// Null when no entity is linked; EntidadeCodigo and EntidadeDescricao are set
        /// independently of this id.
        /// </summary>
        public Guid? EntidadeId { get; set; }
        /// <summary>
        /// The movement time is kept as text, separate from DataMovimento.
        /// </summary>
        public string HoraMovimento { get; set; }
        public string Numero { get; set; }
        public string Modelo { get; set; }
        public string MotivoErro { get; set; }
        public string Origem { get; set; }
        public bool Referida { get; set; }
        public bool Referenciante { get; set; }
        public bool ABSManual { get; set; }
        public string Serie { get; set; }
        public bool Selecionado { get; set; }
        public string Situacao { get; set; }
        public string TipoVenda { get; set; }
        public string TipoOperacao { get; set; }
        /// <summary>
        /// Totals use double rather than decimal, so sums can carry binary rounding: 0.1 + 0.2
        /// gives 0.30000000000000004, not 0.3.
        /// </summary>
        public Double TotalDesconto { get; set; }
        public Double TotalDocumento { get; set; }
        public Double TotalFrete { get; set; }
        public Double TotalOutras { get; set; }
        public Double TotalProdutos { get; set; }
        public Double TotalSeguro { get; set; }
        public Double TotalTributaveis { get; set; }
        public Double TotalTributos { get; set; }
        public Double TotalTroco { get; set; }
        public string TransacaoId { get; set; }
        /// <summary>
        /// Non-nullable long, so 0 is its value when no sale was assigned.
        /// </summary>
        public long VendaId { get; set; }
        public bool Visualizado { get; set; }
        public string XmlErro { get; set; }

    }
}
