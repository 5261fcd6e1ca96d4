/*
 * Flat row for listing profiles with id, admin flag, active flag and name, each a field-backed
 * property that stores whatever it is given.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Seguranca.Lists
{
    public partial class PerfilList : ListBase
    {
        private Guid _id;
        public Guid Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        private bool _admin;
        public bool Admin
        {
            get { return this._admin; }
            set { this._admin = value; }
        }

        /// <summary>
        /// The Perfil entity holds Desativado rather than an Ativo field, so the two cannot be
        /// copied across by property name alone.
        /// </summary>
        private bool _ativo;
        public bool Ativo
        {
            get { return this._ativo; }
            set { this._ativo = value; }
        }

        private string _nome;
        public string Nome
        {
            get { return this._nome; }
            set { this._nome = value; }
        }
    }
}
