/*
 * Fixed set of association types built on the Enumeration base, each holding a numeric value, a
 * name and a one-letter code, with helpers that turn the set into combo entries or SQL text.
 */
using System.Collections.Generic;
using System.Linq;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Enums.Brindes
{
    public class TipoAssociacao : Enumeration
    {
        public static TipoAssociacao Produto = new TipoAssociacao(1, "Produto", "P");
        /// <summary>
        /// The name is "Cliente", not "Pontuacao", so lists show a different label than the field
        /// name.
        /// </summary>
        public static TipoAssociacao Pontuacao = new TipoAssociacao(2, "Cliente", "C");
        public static TipoAssociacao FormasPgto = new TipoAssociacao(3, "FormaPgto", "F");

        public TipoAssociacao()
        {
        }

        public TipoAssociacao(int value, string name, string code) : base(value, name, code)
        {
        }

        /// <summary>
        /// Maps each instance from the base GetAll into a SimpleCombo: Produto becomes Id 1,
        /// Descricao "Produto".
        /// </summary>
        public static List<SimpleCombo<int>> GetAll()
        {
            return GetAll<TipoAssociacao>().Select(x => new SimpleCombo<int> { Id = x.Value, Descricao = x.Name }).ToList();
        }

        /// <summary>
        /// Passes field to the base generic helper typed for this class, which builds the SQL.
        /// </summary>
        public static string ToSqlCaseWhen(string field)
        {
            return ToSqlCaseWhen<TipoAssociacao>(field);
        }
    }
}
