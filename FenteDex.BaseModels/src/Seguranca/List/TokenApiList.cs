/*
 * Row shape for listing API tokens, where each property is a field-backed get/set with no checks,
 * so any value, including null strings, passes through unchanged. It holds the same stored fields
 * as the TokenApi entity and adds the display names of the creating and last-changing users, which
 * the entity reaches only through its Usuario navigation properties.
 */
namespace FenteDex.BaseModels.Seguranca.List
{
    using System;
    using FenteDex.Library.BaseObjects;

    public partial class TokenApiList : ListBase
    {
        private string _id;
        public string Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }
        private DateTime _dataCriacao;
        public DateTime DataCriacao
        {
            get
            {
                return this._dataCriacao;
            }
            set
            {
                this._dataCriacao = value;
            }
        }
        /// <summary>
        /// Stored as a plain int with no range check, so zero or negative values are kept as set;
        /// no expiry date is derived here.
        /// </summary>
        private int _diasValidade;
        public int DiasValidade
        {
            get
            {
                return this._diasValidade;
            }
            set
            {
                this._diasValidade = value;
            }
        }
        private string _secret;
        public string Secret
        {
            get
            {
                return this._secret;
            }
            set
            {
                this._secret = value;
            }
        }
        private string _scopes;
        public string Scopes
        {
            get
            {
                return this._scopes;
            }
            set
            {
                this._scopes = value;
            }
        }
        /// <summary>
        /// Nullable, so an absent changer reads as null; UsuarioCadastroId below is a non-nullable
        /// Guid, and an unset creator reads as Guid.Empty instead.
        /// </summary>
        private Guid? _usuarioAlteracaoId;
        public Guid? UsuarioAlteracaoId
        {
            get
            {
                return this._usuarioAlteracaoId;
            }
            set
            {
                this._usuarioAlteracaoId = value;
            }
        }

        /// <summary>
        /// Display text for the changing user; nothing links it to UsuarioAlteracaoId, so the two
        /// agree only if whoever fills the row sets both.
        /// </summary>
        private string _usuarioAlteracaoNome;
        public string UsuarioAlteracaoNome
        {
            get { return this._usuarioAlteracaoNome; }
            set { this._usuarioAlteracaoNome = value; }
        }

        private Guid _usuarioCadastroId;
        public Guid UsuarioCadastroId
        {
            get
            {
                return this._usuarioCadastroId;
            }
            set
            {
                this._usuarioCadastroId = value;
            }
        }

        private string _usuarioCadastroNome;
        public string UsuarioCadastroNome
        {
            get { return this._usuarioCadastroNome; }
            set { this._usuarioCadastroNome = value; }
        }
    }
}
