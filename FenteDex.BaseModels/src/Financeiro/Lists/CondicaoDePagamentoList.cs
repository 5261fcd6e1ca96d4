using System.Linq;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Lists
{
    public class CondicaoDePagamentoList : ListBase
    {
        #region Properties & Lookup
        public int Id { get; set; }
        public string Nome { get; set; }
        /// <summary>
        /// Caso seja uma condição do sistema ela não poderá ser alterada
        /// </summary>
        public bool Sistema { get; set; }
        #endregion
    }
}
