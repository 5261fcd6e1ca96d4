/*
 * Holds the two condition types, Negar (1) and Permitir (2), as Enumeration instances. GetAll maps
 * whatever the base helper returns for this type into combo items, and ToSqlCaseWhen forwards the
 * field name to the base helper.
 */
using System.Collections.Generic;
using System.Linq;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Enums.Brindes
{
    public class TipoCondicao : Enumeration
    {
        #region Construtor

        public TipoCondicao()
        {
        }

        public TipoCondicao(int value, string name) : base(value, name)
        {
        }

        #endregion

        #region Propriedades

        public static TipoCondicao Negar = new TipoCondicao(1, "Negar");
        public static TipoCondicao Permitir = new TipoCondicao(2, "Permitir");

        #endregion

        #region Métodos

        public static List<SimpleCombo<int>> GetAll()
        {
            // Id stays an integer, so Permitir becomes Id 2 with Descricao "Permitir".
            return GetAll<TipoCondicao>().Select(x => new SimpleCombo<int> { Id = x.Value, Descricao = x.Name }).ToList();
        }

        public static string ToSqlCaseWhen(string field)
        {
            return ToSqlCaseWhen<TipoCondicao>(field);
        }

        #endregion
    }
}
