/*
 * Row shape for listing chart-of-accounts entries. It has the same scalar fields as the
 * PlanoDeConta entity but none of its collections.
 */
using System.Linq;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Lists
{
    public class PlanoDeContaList : ListBase
    {
        #region Properties & Lookup

        public string Id { get; set; }
        public bool Desativado { get; set; }
        public string Descricao { get; set; }
        public bool Sistema { get; set; }
        public bool Supervisor { get; set; }
        public bool SemPartida { get; set; }

        #endregion
    }
}
