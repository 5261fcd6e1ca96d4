/*
 * Sale line shape whose stored amounts are doubles while the derived net and adjustment values are
 * decimals. Sale-level and item-level surcharges and discounts combine in the read-only
 * properties, none of which are serialized.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Web;

namespace FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy
{
    public class ProxyVendas
    {
        public int Codigo { get; set; }

        public string Codigo_Cliente { get; set; }

        public int? Codigo_Item { get; set; }

        public string Codigo_Produto { get; set; }

        public string DataHoraMovimento { get; set; }

        public string Descricao { get; set; }

        public bool Desconto { get; set; }

        public double EncerranteInicial { get; set; }

        public double EncerranteFinal { get; set; }

        /// <summary>
        /// Tuple element names exist only at compile time, so Newtonsoft writes these entries as
        /// Item1 and Item2.
        /// </summary>
        public List<(string Descricao, enum_BeltaDex_FormasPgto Id)> FormasPagto { get; set; }

        public int? IdAbastecimento { get; set; }

        public string IDIdentFID { get; set; }

        public string IDIdentFID_Cliente { get; set; }

        public string IDProduto { get; set; }

        public bool IsCartaoCoringa { get; set; }

        public double LeituraDoEncerrante { get; set; }

        public double Qtde { get; set; }

        public string Tipo { get; set; }

        public double Valor_Acrescimo { get; set; }

        public double Valor_Acrescimo_Item { get; set; }

        public double Valor_Desconto { get; set; }

        public double Valor_Desconto_Item { get; set; }

        public double Valor_Venda { get; set; }

        public string strAbastecimento { get; set; }

        public string Unidade { get; set; }

        public decimal Valor_Unitario { get; set; }

        public decimal Valor_Unitario_Original { get; set; }

        public decimal ValorUnitarioClienteEspecial { get; set; }

        public decimal PercentualNoTotal { get; set; }

        /// <summary>
        /// Item-only net: Valor_Venda 50 with item surcharge 2 and item discount 5 gives 50 + (2 -
        /// 5) = 47. Casting a NaN, infinite or too large double to decimal throws
        /// OverflowException.
        /// </summary>
        [JsonIgnore]
        public decimal Valor_Liquido { get { return (decimal)Valor_Venda + Valor_AD_NoItem; } }

        /// <summary>
        /// Both levels: adding a sale surcharge of 1 and discount of 3 to the example above gives
        /// totals 3 and 8, so 50 + (3 - 8) = 45.
        /// </summary>
        [JsonIgnore]
        public decimal Valor_LiquidoTotal { get { return (decimal)Valor_Venda + Valor_AD_Total; } }

        /// <summary>
        /// Sale-level only; item adjustments are left out.
        /// </summary>
        [JsonIgnore]
        public decimal Valor_AD { get { return (decimal)Valor_Acrescimo - (decimal)Valor_Desconto; } }

        [JsonIgnore]
        public decimal Valor_AD_NoItem { get { return (decimal)Valor_Acrescimo_Item - (decimal)Valor_Desconto_Item; } }

        [JsonIgnore]
        public decimal Valor_AD_Total { get { return Valor_Acrescimo_Total - Valor_Desconto_Total; } }

        [JsonIgnore]
        public decimal Valor_Acrescimo_Total { get { return (decimal)Valor_Acrescimo + (decimal)Valor_Acrescimo_Item; } }

        [JsonIgnore]
        public decimal Valor_Desconto_Total { get { return (decimal)Valor_Desconto + (decimal)Valor_Desconto_Item; } }

        public double Percentual_Desconto { get; set; }
    }
}
