/*
 * Groups three lists of resource ids for one company, profile and type: allowed, favourite and
 * denied.
 */
namespace FenteDex.BaseModels.Seguranca.Lists
{
    using System;
    using System.Collections.Generic;

    public partial class RecursosAtivos
    {
        public Guid EmpresaId { get; set; }

        public Guid Id { get; set; }

        public Guid PerfilId { get; set; }

        public string Tipo { get; set; }

        /// <summary>
        /// Each list starts empty rather than null, so callers can add or enumerate at once;
        /// duplicates are not prevented.
        /// </summary>
        public List<Guid> Recursos { get; set; } = new List<Guid>();

        public List<Guid> RecursosFavoritos { get; set; } = new List<Guid>();

        public List<Guid> RecursosNegados { get; set; } = new List<Guid>();
    }
}
