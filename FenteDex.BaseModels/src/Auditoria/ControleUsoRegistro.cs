/*
 * Record of use of a registro through a controller, with the time, session id, an optional user
 * id, the user name stored as text, and a free note.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auditoria
{
    public class ControleUsoRegistro : EntityBase
    {
        public int Id { get; set; }
        public string Controller { get; set; }
        public DateTime DataHora { get; set; }
        public string Observacao { get; set; }
        /// <summary>
        /// RegistroId is a string, so keys of any type can be written here.
        /// </summary>
        public string RegistroId { get; set; }
        public string SessaoId { get; set; }
        public Guid? UsuarioId { get; set; }
        public string UsuarioNome { get; set; }

        public virtual BaseModels.Seguranca.Usuario Usuario { get; set; }
    }
}
