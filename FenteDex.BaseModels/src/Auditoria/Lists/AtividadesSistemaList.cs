/*
 * List row for system activity with id, time, controller and user; unlike ControleUsoRegistro,
 * UsuarioId here is not nullable.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auditoria.Lists
{
    public class AtividadesSistemaList : ListBase
    {
        public int Id { get; set; }
        public DateTime DataHora { get; set; }
        public string Controller { get; set; }
        public Guid UsuarioId { get; set; }
        public string UsuarioNome { get; set; }
    }
}
