/*
 * Flat row for listing users with id, active flag, login and system flag, each a field-backed
 * property that stores whatever it is given.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Seguranca.Lists
{
    public partial class UsuarioList : ListBase
    {
        private Guid _id;
        public Guid Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        private bool _ativo;
        public bool Ativo
        {
            get { return this._ativo; }
            set { this._ativo = value; }
        }

        /// <summary>
        /// No case handling here; the Usuario entity query lowercases the login on read, but this
        /// row keeps the text exactly as set.
        /// </summary>
        private string _login;
        public string Login
        {
            get { return this._login; }
            set { this._login = value; }
        }

        private bool _sistema;
        public bool Sistema
        {
            get { return this._sistema; }
            set { this._sistema = value; }
        }
    }
}
