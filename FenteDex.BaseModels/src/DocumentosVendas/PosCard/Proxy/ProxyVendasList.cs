/*
 * Triple linking a sale id, a fiscal document id and the IdAbs string.
 */
namespace FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy
{
    public class ProxyVendasList
    {
        public long IdVenda { get; set; }

        public long IdDocFiscal { get; set; }

        public string IdAbs { get; set; }
    }
}
