/*
 * Keeps three resource strings for one user in one company: general, favourite and denied. It
 * holds them beside the Guid keys and the related Entidade and Usuario objects.
 */
using System;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL12_ENT01XSEG02XRecursos : EntityBase
    {
        public Guid EmpresaId { get; set; }
        public Guid UsuarioId { get; set; }
        public string Recursos { get; set; }
        public string RecursosFavoritos { get; set; }
        public string RecursosNegados { get; set; }

        public virtual Entidade Empresa { get; set; }
        public virtual Usuario Usuario { get; set; }
    }
}
