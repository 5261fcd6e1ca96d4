/*
 * Product type with an int Id and name, pointing to a TPLancamentoCaixa through the
 * TipoLancamentoCaixa string, whose key is also a string.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Tipos
{
    public partial class TPProduto : EntityBase
    {
        public int Id { get; set; }

        public string Nome { get; set; }

        public string TipoLancamentoCaixa { get; set; }

        #region Classes Extendidas

        [ForeignKeyRelation(EntityType = typeof(TPLancamentoCaixa))]
        public virtual TPLancamentoCaixa TPLancamentoCaixa { get; set; }

        #endregion
    }
}
