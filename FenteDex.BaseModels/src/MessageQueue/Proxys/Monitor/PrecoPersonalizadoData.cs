/*
 * Carries a price Valor as a double, with its CasasDecimais count kept separately, per product and
 * Nivel.
 */
namespace FenteDex.BaseModels.MessageQueue.Proxys.Monitor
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
