/*
 * City entity with CEP, state id and IDANP, plus a static builder for SQL text that reads cities
 * with their state embedded.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class Cidade : EntityBase
    {
        public int Id { get; set; }
        public string CEP { get; set; }
        public short EstadoId { get; set; }
        public string IDANP { get; set; }
        public string Nome { get; set; }

        public virtual Estado Estado { get; set; }

        /// <summary>
        /// Builds a SELECT over aux02_cidades aliased ac and nests the state by appending a WHERE
        /// to Estado.GetSqlQuery, wrapped in FOR JSON PATH, WITHOUT_ARRAY_WRAPPER inside
        /// JSON_QUERY, so Estado comes back as one JSON object, not an array. It relies on the ae
        /// alias and trailing space of that query. The text ends after the FROM with a space so
        /// callers can append their own WHERE.
        /// </summary>
        public static string GetSqlQuery()
        {
            return "SELECT " +
                        "ac.aux02_id Id, " +
                        "ac.aux02_cep CEP, " +
                        "ac.aux02_nome Nome, " +
                        "JSON_QUERY((" + Estado.GetSqlQuery() + "WHERE ac.aux01_id = ae.aux01_id FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)) Estado, " +
                        "ac.aux01_id EstadoId, " +
                        "ac.aux02_idanp IDANP " +
                        "FROM aux02_cidades ac ";
        }
    }
}
