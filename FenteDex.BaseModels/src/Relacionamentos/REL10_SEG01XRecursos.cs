/*
 * Stores a resources string for one profile, keyed by the profile's Guid, with the related Perfil
 * object.
 */
using System;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL10_SEG01XRecursos : EntityBase
    {
        public Guid PerfilId { get; set; }
        public string Recursos { get; set; }

        public virtual Perfil Perfil { get; set; }
    }
}
