/*
 * Audit record of a change to a table: when it happened, the optional user, and the new and
 * original values kept as strings.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auditoria
{
    public class ControleAlteracao : EntityBase
    {
        public long Id { get; set; }
        public DateTime DataHora { get; set; }
        public string Tabela { get; set; }
        /// <summary>
        /// Nullable, so a change can be recorded with no user id.
        /// </summary>
        public Guid? UsuarioId { get; set; }
        public string ValorNovo { get; set; }
        public string ValorOriginal { get; set; }

        public virtual FenteDex.BaseModels.Seguranca.Usuario Usuario { get; set; }

    }
}
