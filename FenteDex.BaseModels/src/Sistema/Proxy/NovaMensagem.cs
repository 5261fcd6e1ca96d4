/*
 * New chat message with long id, attachment, timestamp, text, an int type, origin and destination
 * company and user ids as strings, plus lists of group and user targets. Each scalar is a
 * field-backed get/set; the two lists are auto-properties with no initialiser.
 */
namespace FenteDex.BaseModels.Sistema.Proxy
{
    using System;
    using System.Collections.Generic;
    using FenteDex.Library.BaseObjects;

    public partial class NovaMensagem : EntityProxyBase
    {
        private long _id;
        public long Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        private string _anexo;
        public string Anexo
        {
            get { return this._anexo; }
            set { this._anexo = value; }
        }

        private DateTime _dataHora;
        public DateTime DataHora
        {
            get { return this._dataHora; }
            set { this._dataHora = value; }
        }

        private string _empresaOrigemId;
        public string EmpresaOrigemId
        {
            get { return this._empresaOrigemId; }
            set { this._empresaOrigemId = value; }
        }

        private string _empresaDestinoId;
        public string EmpresaDestinoId
        {
            get { return this._empresaDestinoId; }
            set { this._empresaDestinoId = value; }
        }
        
        private string _mensagem;
        public string Mensagem
        {
            get { return this._mensagem; }
            set { this._mensagem = value; }
        }

        /// <summary>
        /// Tipo is a bare int; its meanings are not defined in this class.
        /// </summary>
        private int _tipo;
        public int Tipo
        {
            get { return this._tipo; }
            set { this._tipo = value; }
        }

        /// <summary>
        /// A single UsuarioDestinoId sits beside the Usuarios list; nothing here decides which one
        /// applies.
        /// </summary>
        private string _usuarioDestinoId;
        public string UsuarioDestinoId
        {
            get { return this._usuarioDestinoId; }
            set { this._usuarioDestinoId = value; }
        }

        private string _usuarioOrigemId;
        public string UsuarioOrigemId
        {
            get { return this._usuarioOrigemId; }
            set { this._usuarioOrigemId = value; }
        }

        /// <summary>
        /// Grupos and Usuarios start null, so a reader must check for null before enumerating;
        /// duplicates are not filtered.
        /// </summary>
        public List<string> Grupos { get; set; }

        public List<string> Usuarios { get; set; }
    }
}
