/*
 * Data-only record with a string Codigo, a product id, a description, double quantities and an
 * IsAbastecendo flag.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor
{
    public class ProxyBico
    {
        public string Codigo { get; set; }
        /// <summary>
        /// Nullable, so an absent price stays null instead of reading as 0.
        /// </summary>
        public double? Valor { get; set; }
        public string IdProduto { get; set; }
        public string Descricao { get; set; }
        public double Qtde { get; set; }
        public double Qtde_Vendida { get; set; }
        public bool IsAbastecendo { get; set; }
    }
}
