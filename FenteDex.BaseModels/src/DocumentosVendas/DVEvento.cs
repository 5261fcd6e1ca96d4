/*
 * Maps the event rows of a sale and builds the SQL SELECT that reads them from dvs05_eventos.
 * DVInformacao nests that SELECT as a correlated FOR JSON subquery, so the column aliases must
 * keep matching these property names.
 */
using Newtonsoft.Json;
using System;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas
{
    public class DVEvento : EntityBase
    {
        public virtual DVInformacao Informacao { get; set; }
        public virtual Usuario Usuario { get; set; }
        public virtual Usuario UsuarioCancelamento { get; set; }

        public int Id { get; set; }
        public long InformacaoId { get; set; }
        public DateTime DataHoraMovimento { get; set; }
        public string Historico { get; set; }
        public string Justificativa { get; set; }
        public Guid UsuarioId { get; set; }

        /// <summary>
        /// Returns only SELECT and FROM, and the caller appends the WHERE on de.dvs01_id. With
        /// runondtk true, InformacaoId reads as the literal 0 instead of the sale id.
        /// </summary>
        public static string GetSqlQuery(bool runondtk)
        {
            return "SELECT " +
                  (!runondtk ? "de.dvs01_id" : "0") + " InformacaoId, " +
                  "de.dvs05_id Id, " +
                  "de.dvs05_datahoramovimento DataHoraMovimento, " +
                  "de.dvs05_historico Historico, " +
                  "de.dvs05_justificativa Justificativa, " +
                  "de.seg02_id UsuarioId " +
                  "FROM dvs05_eventos de ";
        }
    }
}
