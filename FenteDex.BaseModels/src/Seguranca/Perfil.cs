/*
 * Profile entity with id, admin flag, disabled flag and name, plus one resources relation and a
 * collection of user links, each scalar a field-backed get/set with no checks.
 */
namespace FenteDex.BaseModels.Seguranca
{
    using System;
    using System.Collections.Generic;
    using FenteDex.BaseModels.Relacionamentos;
    using FenteDex.Library.BaseObjects;

    public partial class Perfil : EntityBase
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

        private bool _desativado;
        public bool Desativado
        {
            get { return this._desativado; }
            set { this._desativado = value; }
        }

        private string _nome;
        public string Nome
        {
            get { return this._nome; }
            set { this._nome = value; }
        }

        /// <summary>
        /// Recursos is a single reference while Usuarios is a collection; the collection has no
        /// initialiser, so it stays null until assigned.
        /// </summary>
        public virtual REL10_SEG01XRecursos Recursos { get; set; }

        public virtual ICollection<REL11_SEG01XSEG02XENT01> Usuarios { get; set; }
    }
}
