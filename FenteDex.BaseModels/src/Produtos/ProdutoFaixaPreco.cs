using System;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos
{
    /// <summary>
    /// Unit price for a quantity of a product in one company. It has no Id of its own and reaches
    /// the sale settings through InformacaoVenda.
    /// </summary>
    public class ProdutoFaixaPreco : EntityBase
    {
        public Guid EmpresaId { get; set; }

        public int ProdutoId { get; set; }

        public decimal Quantidade { get; set; }

        public decimal ValorUnitario { get; set; }
        
        
        /// <summary>
        /// Propriedade de relacionamento com o cadastro das informações de venda do produto para empresa atual
        /// </summary>
        public virtual REL09_PRD01XENT01 InformacaoVenda { get; set; }
    }
}
