/*
 * Accounting operation type with a string Id and name, listing the related ContadorConta rows.
 */
using FenteDex.BaseModels.Entidades;
using FenteDex.Library.BaseObjects;
using System.Collections.Generic;

namespace FenteDex.BaseModels.Tipos
{
    public partial class TPOperacaoContabil : EntityBase
    {
        #region Propriedades

        public string Id { get; set; }

        public string Nome { get; set; }

        #endregion

        [ForeignKeyRelation(EntityType = typeof(ContadorConta))]
        public virtual ICollection<ContadorConta> ContadorContas { get; set; }
    }
}
