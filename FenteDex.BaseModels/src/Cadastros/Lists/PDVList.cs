/*
 * Row for a point-of-sale list, with code, description, client name, fiscal series and
 * transmission settings, plus flags for disabled, main, stock and blocking sales without stock.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Cadastros.Lists
{
    public class PDVList : ListBase
    {
        public int Id { get; set; }

        public bool BloquearVendaSemEstoque { get; set; }

        public string ClientNome { get; set; }

        public string Codigo { get; set; }

        public bool Desativado { get; set; }

        public string Descricao { get; set; }

        public bool Estoque { get; set; }

        public string NFeAmbiente { get; set; }

        public bool Principal { get; set; }

        public string SerieNFe { get; set; }

        public string SerieNFCe { get; set; }

        public string Tipo { get; set; }

        public string TransmissaoTipo { get; set; }
    }
}
