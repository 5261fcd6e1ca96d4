/*
 * One item with string codes, a Descricao, PVU kept as text, and a ValidadeDias that stays null
 * when no day count is set.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Proxy
{
    public class CargaBalancaProduto
    : EntityProxyBase
    {
        public string Codigo { get; set; }

        public string CodigoDepartamento { get; set; }

        public string Descricao { get; set; }

        public string PVU { get; set; }

        public int? ValidadeDias { get; set; }
    }
}
