/*
 * Ties a user to a profile within a company using three Guid keys, and holds the related Entidade,
 * Perfil and Usuario objects for the same row.
 */
using System;
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Relacionamentos
{
    public class REL11_SEG01XSEG02XENT01 : EntityBase
    {
        public Guid EmpresaId { get; set; }
        public Guid PerfilId { get; set; }
        public Guid UsuarioId { get; set; }

        public virtual Entidade Empresa { get; set; }
        public virtual Perfil Perfil { get; set; }
        public virtual Usuario Usuario { get; set; }
    }
}
