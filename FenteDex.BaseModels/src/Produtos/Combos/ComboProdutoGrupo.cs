/*
 * Product selection entry with group and subgroup descriptions, the Insumo and GerarCargaBalanca
 * flags, and a product type id that may be null.
 */
namespace FenteDex.BaseModels.Produtos.Combos
{
    public class ComboProdutoGrupo
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public string DescricaoGrupo { get; set; }
        public string DescricaoSubGrupo { get; set; }
        public bool Insumo { get; set; }
        public bool GerarCargaBalanca { get; set; }
        public int? TipoProdutoId { get; set; }
    }
}
