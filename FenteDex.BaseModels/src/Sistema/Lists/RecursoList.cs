/*
 * Tree node for listing resources, where Recursos holds child nodes of the same type. Flags cover
 * active, favourite, holding and parent state, with separate active and indeterminate flags for a
 * profile view, and CheckboxState as free text. Nothing here keeps these flags in step with the
 * children, so whoever builds the tree must set IsParent, Indeterminate and CheckboxState.
 */
namespace FenteDex.BaseModels.Sistema.Lists
{
    using System;
    using System.Collections.Generic;
    using FenteDex.Library.BaseObjects;

    public partial class RecursoList : ListBase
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

        private bool _ativoPerfil;
        public bool AtivoPerfil
        {
            get { return this._ativoPerfil; }
            set { this._ativoPerfil = value; }
        }

        private string _checkboxState;
        public string CheckboxState
        {
            get { return this._checkboxState; }
            set { this._checkboxState = value; }
        }

        private bool _favorito;
        public bool Favorito
        {
            get { return this._favorito; }
            set { this._favorito = value; }
        }

        private bool _holding;
        public bool Holding
        {
            get { return this._holding; }
            set { this._holding = value; }
        }

        private bool _isParent;
        public bool IsParent
        {
            get { return this._isParent; }
            set { this._isParent = value; }
        }

        /// <summary>
        /// Indeterminate and IndeterminatePerfil are independent bools; a partly checked state is
        /// not computed from Recursos by this class.
        /// </summary>
        private bool _indeterminate;
        public bool Indeterminate
        {
            get { return this._indeterminate; }
            set { this._indeterminate = value; }
        }

        private bool _indeterminatePerfil;
        public bool IndeterminatePerfil
        {
            get { return this._indeterminatePerfil; }
            set { this._indeterminatePerfil = value; }
        }       

        private Guid? _recursoId;
        public Guid? RecursoId
        {
            get { return this._recursoId; }
            set { this._recursoId = value; }
        }

        private string _titulo;
        public string Titulo
        {
            get { return this._titulo; }
            set { this._titulo = value; }
        }

        private string _perfilId;
        public string PerfilId
        {
            get { return this._perfilId; }
            set { this._perfilId = value; }
        }

        /// <summary>
        /// No initialiser, so a node built here has Recursos null rather than empty; code walking
        /// the tree must check for null before recursing.
        /// </summary>
        public List<RecursoList> Recursos { get; set; }        
    }
}
