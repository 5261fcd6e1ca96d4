/*
 * Bank entity keyed by a string id, with the bank name and the Pix OAuth, receipt and sandbox
 * receipt URLs.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class Banco : EntityBase
    {
        public string Id { get; set; }
        public string Nome { get; set; }
        public string UrlPix_OAuth { get; set; }
        public string UrlPixRecebimento { get; set; }
        public string UrlPixRecebimentoSandBox { get; set; }
    }
}
