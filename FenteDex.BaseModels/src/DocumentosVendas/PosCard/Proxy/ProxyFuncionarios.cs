/*
 * Employee shape with code, name, password, permission flags, a seller flag and the cash register
 * attached to it.
 */
using System.Web;

namespace FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy
{
    public class ProxyFuncionarios
    {
        public string Codigo { get; set; }

        public string Nome { get; set; }

        public string Senha { get; set; }

        /// <summary>
        /// The = false initializers equal the bool default and change nothing.
        /// </summary>
        public bool IsCaixeiro { get; set; } = false;

        public bool IsDescontoItemProduto { get; set; } = false;

        public bool IsDescontoItemCombustivel { get; set; } = false;

        public bool IsOcultarTotais { get; set; } = false;

        public bool Vendedor { get; set; }

        public ProxyCaixa Caixa { get; set; }

    }
}
