/*
 * Marks a movement date as blocked for a company, recording when it was closed and by which user,
 * with navigation to both.
 */
using FenteDex.BaseModels.Entidades;
using FenteDex.BaseModels.Seguranca;
using FenteDex.Library.BaseObjects;
using System;

namespace FenteDex.BaseModels.Financeiro
{
    public class MovimentacaoPCBloqueada : EntityBase
    {
        public DateTime DataMovimento { get; set; }

        public DateTime DataHoraFechamento { get; set; }

        public Guid EmpresaId { get; set; }

        public Guid UsuarioId { get; set; }

        public virtual Entidade Empresa { get; set; }

        public virtual Usuario Usuario { get; set; }
    }
}
