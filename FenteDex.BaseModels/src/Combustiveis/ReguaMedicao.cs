/*
 * Defines a named, deactivatable measuring ruler owned by a company, whose readings are held in
 * its ReguaMedicaoValores rows.
 */
using System;
using System.Collections.Generic;
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Combustiveis
{
    public class ReguaMedicao : EntityBase
    {
        public int Id { get; set; }
        public Guid EmpresaId { get; set; }
        public string Descricao { get; set; }
        public bool Desativado { get; set; }

        #region Propriedades de Relacionamento
        public virtual Entidade Empresa { get; set; }
        public virtual ICollection<ReguaMedicaoValores> ReguaMedicaoValores { get; set; }
        #endregion
    }
}
