using System.Collections.Generic;
using System.Linq;
using FenteDex.Library.Extensions;

namespace FenteDex.Library.BaseObjects
{
    /// <summary>
    /// Classe para estrutura de Querys.
    /// </summary>
    public class QueryStruct
    {
        /// <summary>
        /// Construtor que inicia a query em partes separadas em List.
        /// </summary>
        /// <param name="query">Query completa.</param>
        public QueryStruct(string query)
        {
            // Linarize runs first so every offset below refers to the normalized string.
            query = query.Linarize();
            _infoList = new List<ClauseInfo>();

            // The search is case-sensitive and takes the first occurrence only; lower-case
            // keywords get Index -1. Order follows this array, not the position in the query.
            foreach (var wordPattern in new string[] { "SELECT", " FROM", " WHERE", " GROUP BY", " ORDER BY" })
            {
                _infoList.Add(new ClauseInfo
                {
                    Index = query.IndexOf(wordPattern),
                    Inner = "",
                    Length = 0,
                    Name = wordPattern.Trim(),
                    Order = _infoList.Count
                });
            }

            // Clauses not found keep Index -1, Length 0 and an empty Inner.
            foreach (var item in _infoList.Where(x => x.Index >= 0))
            {
                // A clause runs to the next later clause that was found, or to the end. Example:
                // "SELECT a FROM t" gives SELECT at Index 0 with Length 8, FROM at Index 8 with
                // Length 7.
                var next = _infoList.FirstOrDefault(x => x.Order > item.Order && x.Index > 0);
                item.Length = (next != null ? next.Index : query.Length) - item.Index;
                // Inner includes the keyword itself and, except for SELECT, its leading space.
                item.Inner = query.Substring(item.Index, item.Length);
            }
        }

        /// <summary>
        /// Query dividida em partes pelo nome da cláusula.
        /// </summary>
        private List<ClauseInfo> _infoList;

        #region Info Properties

        /// <summary>
        /// Info da cláusula FROM.
        /// </summary>
        public ClauseInfo FromInfo => _infoList.FirstOrDefault(x => x.Name == "FROM");

        /// <summary>
        /// Info da cláusula GROUP BY.
        /// </summary>
        public ClauseInfo GroupByInfo => _infoList.FirstOrDefault(x => x.Name == "GROUP BY");

        /// <summary>
        /// Info da cláusula ORDER BY.
        /// </summary>
        public ClauseInfo OrderByInfo => _infoList.FirstOrDefault(x => x.Name == "ORDER BY");

        /// <summary>
        /// Info da cláusula SELECT.
        /// </summary>
        public ClauseInfo SelectInfo => _infoList.FirstOrDefault(x => x.Name == "SELECT");

        /// <summary>
        /// Info da cláusula WHERE.
        /// </summary>
        public ClauseInfo WhereInfo => _infoList.FirstOrDefault(x => x.Name == "WHERE");

        #endregion

    }

    public class ClauseInfo
    {
        /// <summary>
        /// Indice da cláusula na string da query.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Conteúdo interno da cláusula.
        /// </summary>
        public string Inner { get; set; } = "";

        /// <summary>
        ///  Tamanho da string até a proxima cláusula.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        ///  Nome da cláusula.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Ordem da cláusula na query.
        /// </summary>
        public int Order { get; set; }
    }
}
