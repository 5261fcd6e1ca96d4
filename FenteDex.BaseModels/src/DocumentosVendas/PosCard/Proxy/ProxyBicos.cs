/*
 * Plain data shape for a nozzle: code, optional value, product, description, two quantities and a
 * flag for active fueling.
 */
using System.Web;

namespace FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy
{
    public class ProxyBicos
    {
        public string Codigo { get; set; }

        public double? Valor { get; set; }

        public string IdProduto { get; set; }

        public string Descricao { get; set; }

        public double Qtde { get; set; }

        public double Qtde_Vendida { get; set; }

        public bool IsAbastecendo { get; set; }

    }
}
