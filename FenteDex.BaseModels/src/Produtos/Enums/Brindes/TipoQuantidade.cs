/*
 * Holds the two quantity types, QtdeVendida (1) and ValorVendido (2), as Enumeration instances.
 * GetAll maps the base helper's instances for this type into combo items, and ToSqlCaseWhen
 * forwards the field name to the base helper.
 */
using System.Collections.Generic;
using System.Linq;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Enums.Brindes
{
    public class TipoQuantidade : Enumeration
    {
        #region Construtor

        public TipoQuantidade()
        {
        }

        public TipoQuantidade(int value, string name) : base(value, name)
        {
        }

        #endregion

        #region Propriedades

        public static TipoQuantidade QtdeVendida = new TipoQuantidade(1, "Qtde Vendida");
        public static TipoQuantidade ValorVendido = new TipoQuantidade(2, "Valor Vendido");

        #endregion

        #region Métodos

        public static List<SimpleCombo<int>> GetAll()
        {
            // Id keeps the integer value, so ValorVendido becomes Id 2 with Descricao "Valor
            // Vendido".
            return GetAll<TipoQuantidade>().Select(x => new SimpleCombo<int> { Id = x.Value, Descricao = x.Name }).ToList();
        }

        public static string ToSqlCaseWhen(string field)
        {
            return ToSqlCaseWhen<TipoQuantidade>(field);
        }

        #endregion
    }
}
