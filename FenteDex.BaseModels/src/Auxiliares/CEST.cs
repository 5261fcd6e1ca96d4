/*
 * Entity for a CEST code and description, linked to NCM codes through the REL03_AUX06XNCM
 * relation.
 */
using System.Collections.Generic;
using FenteDex.BaseModels.Relacionamentos;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class CEST : EntityBase
    {
        public string Id { get; set; }
        public string Descricao { get; set; }

        public virtual ICollection<REL03_AUX06XNCM> NCMs { get; set; }

        #region constructors
        public CEST()
        {
            // Starts with an empty set so NCMs can be added without a null check.
            this.NCMs = new HashSet<REL03_AUX06XNCM>();
        }
        #endregion
    }
}
