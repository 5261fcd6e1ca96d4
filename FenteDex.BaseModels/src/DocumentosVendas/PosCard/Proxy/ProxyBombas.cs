/*
 * Pump data shape with exactly the same members and types as ProxyBicos, so values copy one-to-one
 * between them.
 */
using System.Web;

namespace FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy
{
    public class ProxyBombas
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
