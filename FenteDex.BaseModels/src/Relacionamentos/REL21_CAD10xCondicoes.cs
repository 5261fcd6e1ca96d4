/*
 * Lists the conditions of a commission campaign. Each has its own int Id, a quantity, a type
 * string, and an optional product group or product. Both keys are nullable and may be absent
 * together.
 */
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Produtos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL21_CAD10xCondicoes : EntityBase
    {
        public int Id { get; set; }
        public int CampanhaComissionamentoId { get; set; }
        public int? GrupoProdutoId { get; set; }
        public int? ProdutoId { get; set; }
        public decimal Quantidade { get; set; }
        public string Tipo { get; set; }

        public virtual CampanhaComissionamento CampanhaComissionamento { get; set; }
        public virtual GrupoProduto GrupoProduto { get; set; }
        public virtual Produto Produto { get; set; }
    }
}
