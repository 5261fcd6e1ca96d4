/*
 * Associates a Brinde, by int key, with a type and type key, an AcimaDe threshold, a quantity
 * type, a negation flag and a rate.
 */
using FenteDex.BaseModels.Produtos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public partial class REL14_PRD11XAssociacoes : EntityBase
    {
        public int BrindeId { get; set; }
        public string Tipo { get; set; }
        public string TipoId { get; set; }
        public decimal AcimaDe { get; set; }
        public int TipoQtde { get; set; }
        public bool Negado { get; set; }
        public decimal Taxa { get; set; }


        public virtual Brinde Brinde { get; set; }
    }
}
