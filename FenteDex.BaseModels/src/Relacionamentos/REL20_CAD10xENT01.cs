/*
 * Assigns an employee, held as an Entidade with a Guid key, to a commission campaign with an int
 * key, and holds both related objects.
 */
using System;
using FenteDex.BaseModels.Cadastros;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL20_CAD10xENT01
        : EntityBase
    {
        public int CampanhaComissionamentoId { get; set; }
        public Guid FuncionarioId { get; set; }

        public virtual CampanhaComissionamento CampanhaComissionamento { get; set; }
        public virtual Entidade Funcionario { get; set; }
    }
}
