/*
 * Holds one audit entry as a row for a list view: its id, when it happened, status text, table
 * name, and the user's id and name.
 */
namespace FenteDex.BaseModels.Auditoria.Lists
{
    #region Usings
    using System;

    using FenteDex.Library.BaseObjects;
    #endregion
    public class AuditoriaList : ListBase
    {
        #region Propriedades
        public Int32 Id { get; set; }
        public DateTime DataHora { get; set; }
        public String Situacao { get; set; }
        public String Tabela { get; set; }
        public Guid UsuarioId { get; set; }
        public String UsuarioNome { get; set; }
        #endregion
    }
}
