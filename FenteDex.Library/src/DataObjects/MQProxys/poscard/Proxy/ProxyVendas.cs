using System.Collections.Generic;

namespace FenteDex.Library.DataObjects.MQProxys.poscard.Proxy
{
    /// <summary>
    /// Item de venda do terminal POS; os campos que o monitor não usa ficam em <see cref="Outros"/>.
    /// </summary>
    public class ProxyVendas
    {
        public int Codigo { get; set; }
        public string Codigo_Cliente { get; set; }
        public int? Codigo_Item { get; set; }
        public string Codigo_Produto { get; set; }
        /// <summary>
        /// Date and time stay as text; nothing here parses them.
        /// </summary>
        public string DataHoraMovimento { get; set; }
        public string Descricao { get; set; }
        public double EncerranteInicial { get; set; }
        public double EncerranteFinal { get; set; }
        public long? IdAbastecimento { get; set; }
        public string IDIdentFID { get; set; }
        public string IDIdentFID_Cliente { get; set; }
        public string IDProduto { get; set; }
        public double LeituraDoEncerrante { get; set; }
        public double Qtde { get; set; }
        public string strAbastecimento { get; set; }
        public string Tipo { get; set; }
        public string Unidade { get; set; }
        public double Valor_Acrescimo { get; set; }
        public double Valor_Desconto { get; set; }
        /// <summary>
        /// Unit prices are decimal while quantities and other amounts are double, so arithmetic
        /// mixing them needs an explicit cast.
        /// </summary>
        public decimal Valor_Unitario { get; set; }
        public decimal Valor_Unitario_Original { get; set; }
        public double Valor_Venda { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        [System.Text.Json.Serialization.JsonExtensionData]
        public Dictionary<string, object> Outros { get; set; }
    }

    /// <summary>
    /// Bico selecionado no terminal POS (número do bico).
    /// </summary>
    public class ProxyBombas
    {
        /// <summary>
        /// Lets System.Text.Json read a number sent as text, such as "3"; Newtonsoft.Json accepts
        /// that by default.
        /// </summary>
        [System.Text.Json.Serialization.JsonNumberHandling(System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString)]
        public int Codigo { get; set; }
    }
}
