using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos
{
    /// <summary>
    /// A technical sheet belongs to a single product through ProdutoId and lists its inputs in
    /// Insumos. Rendimento is decimal here, while FichaTecnicaList carries it as double and names
    /// PermiteCustomizar as Customizavel.
    /// </summary>
    public class FichaTecnica : EntityBase
    {
        /// <summary>
        /// Chave primária
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Descrição para a ficha técnica, segue a padrão da descrição do produto no PCP, somente para
        /// identificação do mesmo na pesquisa e no lançamento dos demais campos.
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// Informa se a ficha técnica do produto pode ser customizada pelo analista ou não
        /// </summary>
        public bool PermiteCustomizar { get; set; }

        /// <summary>
        /// ID do cadastro do produto relacionado
        /// </summary>
        public int ProdutoId { get; set; }

        /// <summary>
        /// Rendimento do processo produtivo, preenchido ao final da criação da composição do produto final
        /// </summary>
        public decimal Rendimento { get; set; }

        /// <summary>
        /// Informa se o rendimento do produto sofre mudança durante o processo produtivo
        /// </summary>
        public bool RendimentoVariavel { get; set; }

        /// <summary>
        /// Propriedade de relacionamento com os produtos que compõe a ficha técnica
        /// </summary>
        public virtual ICollection<FichaTecnicaInsumo> Insumos { get; set; }

        /// <summary>
        /// Propriedade de relacionamento com o cadastro do produto da ficha técnica
        /// </summary>
        public virtual Produto Produto { get; set; }
    }
}
