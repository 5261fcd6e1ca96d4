/*
 * Links a product, by id, code and description, to an identifier Id and a PvId.
 */
namespace FenteDex.BaseModels.Combustiveis.Proxy
{
    public class IdentificadorProdutosVinculados
    {
        public string Id { get; set; }
        public long PvId { get; set; }
        public long ProdutoId { get; set; }
        public string ProdutoCodigo { get; set; }
        public string ProdutoDescricao { get; set; }
    }
}
