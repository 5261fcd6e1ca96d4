/*
 * Models a change entry of a sale and builds the SELECT over dvs04_trocos that DVInformacao nests
 * as a JSON array filtered on dt.dvs01_id.
 */
using Newtonsoft.Json;
using System;
using FenteDex.BaseModels.Auxiliares;
using FenteDex.BaseModels.Financeiro;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas
{
    public class DVTroco : EntityBase
    {
        public virtual DocumentoFinanceiro DocumentoFinanceiro { get; set; }
        public virtual FinanceiroDocumentoInfo DocumentoFinanceiroInfo { get; set; }
        public virtual DVInformacao Informacao { get; set; }

        public int Id { get; set; }
        public long InformacaoId { get; set; }
        public DateTime? ConferenciaData { get; set; }
        public Guid? ConferenciaUsuario { get; set; }
        public string DocumentoFinanceiroId { get; set; }
        public long? DocumentoFinanceiroInfoId { get; set; }
        public string OrigemId { get; set; }
        public decimal Valor { get; set; }

        /// <summary>
        /// The nested FinanceiroDocumentoInfo query receives di.ent01_empresaid, an alias of the
        /// outer sale query, so this SELECT runs only inside DVInformacao's query. With runondtk
        /// true, InformacaoId and DocumentoFinanceiroInfoId read as 0.
        /// </summary>
        public static string GetSqlQuery(bool runondtk)
        {
            return "SELECT " +
                   (!runondtk ? "dt.dvs01_id" : "0") + " InformacaoId, " +
                   "dt.dvs04_id Id, " +
                   "dt.aux10_id DocumentoFinanceiroId, " +
                   "JSON_QUERY((" + FinanceiroDocumentoInfo.GetSqlQuery(runondtk, "di.ent01_empresaid") + "WHERE fd.fin10_id = dt.fin10_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) DocumentoFinanceiroInfo, " +
                   (!runondtk ? "dt.fin10_id" : "0") + " DocumentoFinanceiroInfoId, " +
                   "dt.dvs04_origemid OrigemId, " +
                   "dt.dvs04_valor Valor " +
                   "FROM dbo.dvs04_trocos dt ";
        }
    }
}
