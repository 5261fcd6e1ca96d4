/*
 * Pix payment payload for a sale or a financial document, holding its key, payload text,
 * end-to-end id, amount and time, with the SELECT that loads it.
 */
using System;
using FenteDex.BaseModels.Financeiro;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas
{
    public class DVPayloadPix : EntityBase
    {
        /// <summary>
        /// Text key, unlike the numeric ids used elsewhere in these sales models.
        /// </summary>
        public string Id { get; set; }
        public string Chave { get; set; }
        public DateTime DataHora { get; set; }
        public long? DocumentoFinanceiroInfoId { get; set; }
        public string EndToEndId { get; set; }
        public long? InformacaoId { get; set; }
        public string Payload { get; set; }
        public int? PDVId { get; set; }
        public decimal Valor { get; set; }
        public virtual FinanceiroDocumentoInfo DocumentoFinanceiroInfo { get; set; }
        public virtual DVInformacao Informacao { get; set; }

        /// <summary>
        /// Returns every listed column from dbo.dvs10_payload with no filter. PDVId has no column
        /// in it.
        /// </summary>
        public static string GetSqlQuery(bool tojson = false)
        {
            return "SELECT " +
              "dt.dvs10_id Id" +
               ", dt.dvs10_chave Chave" +
               ", dt.dvs10_datahora DataHora" +
               ", dt.fin10_id DocumentoFinanceiroInfoId" +
               ", dt.dvs10_endtoendid EndToEndId" +
               ", dt.dvs01_id InformacaoId" +
               ", dt.dvs10_payload Payload" +
               ", dt.dvs10_valor Valor " +
               "FROM dbo.dvs10_payload dt ";
        }
    }
}
