/*
 * Holds the bonus types as fixed Enumeration instances, each an integer value and a display name.
 * GetAll maps the base helper's instances for this type to combo items, and ToSqlCaseWhen hands
 * the field name to the base helper for this type.
 */
using System.Collections.Generic;
using System.Linq;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Enums.Brindes
{
    public class TipoBonificacao : Enumeration
    {
        #region Construtor

        public TipoBonificacao()
        {
        }

        public TipoBonificacao(int value, string name) : base(value, name)
        {
        }

        #endregion

        #region Propriedades

        public static TipoBonificacao QtdValorVendido = new TipoBonificacao(1, "Quantidade / Valor Vendido");
        public static TipoBonificacao Pontuacao = new TipoBonificacao(2, "Pontuação");
        public static TipoBonificacao Voucher = new TipoBonificacao(3, "Voucher");

        #endregion

        #region Métodos

        public static List<SimpleCombo<string>> GetAll()
        {
            // Unlike the two other types here, Id is text, so QtdValorVendido yields Id "1" with
            // Descricao "Quantidade / Valor Vendido".
            return GetAll<TipoBonificacao>().Select(x => new SimpleCombo<string> { Id = x.Value.ToString(), Descricao = x.Name }).ToList();
        }

        public static string ToSqlCaseWhen(string field)
        {
            return ToSqlCaseWhen<TipoBonificacao>(field);
        }

        #endregion
    }
}
