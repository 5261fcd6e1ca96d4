/*
 * Records the operator name used for a card within a company, keyed by the card's int id and the
 * company's Guid, with both related objects.
 */
using System;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Financeiro;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL28_FIN08XOperadorasCartao : EntityBase
    {
        public int CartaoId { get; set; }
        public Guid EmpresaId { get; set; }
        public string Operadora { get; set; }

        public virtual Cartao Cartao  { get; set; }
        public virtual Entidade Entidade { get; set; }
    }
}
