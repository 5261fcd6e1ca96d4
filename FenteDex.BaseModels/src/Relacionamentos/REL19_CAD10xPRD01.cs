/*
 * Defines a commission rule in a campaign that targets a product group, a product, or neither,
 * since both keys are nullable. It has commission and goal values and string codes for what they
 * apply to and how they are measured. It declares its own int Id property.
 */
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Produtos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL19_CAD10xPRD01 : EntityBase
    {
        public int Id { get; set; }
        public int CampanhaComissionamentoId { get; set; }
        public int? GrupoProdutoId { get; set; }
        public int? ProdutoId { get; set; }
        public string AplicaSobre { get; set; }
        public decimal Comissao { get; set; }
        public decimal Meta { get; set; }
        public string TipoComissao { get; set; }
        public string TipoMeta { get; set; }

        public virtual CampanhaComissionamento CampanhaComissionamento { get; set; }
        public virtual GrupoProduto GrupoProduto { get; set; }
        public virtual Produto Produto { get; set; }
    }
}
