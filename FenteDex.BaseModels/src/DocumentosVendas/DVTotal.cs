/*
 * Models the totals row of a sale and builds the SELECT over dvs06_totais that DVInformacao embeds
 * as a single JSON object through JSON_QUERY and WITHOUT_ARRAY_WRAPPER.
 */
using Newtonsoft.Json;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas
{
    public class DVTotal : EntityBase
    {
        public virtual DVInformacao Informacao { get; set; }

        /// <summary>
        /// This is the only key column, and the embedding subquery filters dt.dvs01_id against the
        /// outer sale.
        /// </summary>
        public long InformacaoId { get; set; }
        public decimal TotalAcrescimo { get; set; }
        public decimal TotalDesconto { get; set; }
        public decimal TotalDocumento { get; set; }
        public decimal TotalFrete { get; set; }
        public decimal TotalOutras { get; set; }
        public decimal TotalProdutos { get; set; }
        public decimal TotalSeguro { get; set; }
        public decimal TotalTroco { get; set; }

        /// <summary>
        /// The returned text must keep its trailing space, because DVInformacao appends WHERE with
        /// no leading space. With runondtk true, InformacaoId reads as 0.
        /// </summary>
        public static string GetSqlQuery(bool runondtk)
        {
            return "SELECT " +
                   (!runondtk ? "dt.dvs01_id" : "0") + " InformacaoId, " +
                   "dt.dvs06_totalacrescimo TotalAcrescimo, " +
                   "dt.dvs06_totaldesconto TotalDesconto, " +
                   "dt.dvs06_totaldocumento TotalDocumento, " +
                   "dt.dvs06_totalfrete TotalFrete, " +
                   "dt.dvs06_totaloutras TotalOutras, " +
                   "dt.dvs06_totalprodutos TotalProdutos, " +
                   "dt.dvs06_totalseguro TotalSeguro, " +
                   "dt.dvs06_totaltroco TotalTroco " +
                   "FROM dvs06_totais dt ";
        }
    }
}
