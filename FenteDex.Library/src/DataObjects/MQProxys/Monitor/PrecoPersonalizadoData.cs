/*
 * Price record keyed by product id and an identifier string, with a level, a decimal-places count
 * and a double value.
 */
namespace FenteDex.Library.DataObjects.MQProxys.Monitor
{
    public class PrecoPersonalizadoData
    {
        public int ProdutoId { get; set; }
        public string IdentificadorId { get; set; }
        public int CasasDecimais { get; set; }
        public int Nivel { get; set; }
        public double Valor { get; set; }
    }
}
