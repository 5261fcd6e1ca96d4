/*
 * Stores an active flag for one relationship identification string per entity and company, both
 * Entidade rows keyed by Guid.
 */
using System;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL36_ENT01XExcecoesRelacionamentos : EntityBase
    {
        public string RelacionamentoIdentificacao { get; set; }
        public Guid EntidadeId { get; set; }
        public Guid EmpresaId { get; set; }
        public bool Ativo { get; set; }

        public virtual Entidade Entidade { get; set; }
        public virtual Entidade Empresa { get; set; }
    }
}
