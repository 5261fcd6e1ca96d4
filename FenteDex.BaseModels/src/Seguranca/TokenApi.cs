/*
 * API token entity: id, creation date, validity in days, secret, scopes and the ids of the
 * creating and last-changing users, with navigation properties for both users. The static query
 * selects the seven scalar columns from seg04_tokensapi by alias and has no join, so
 * UsuarioAlteracao and UsuarioCadastro are not filled by it.
 */
namespace FenteDex.BaseModels.Seguranca
{
    using System;
    using FenteDex.Library.BaseObjects;

    public partial class TokenApi : EntityBase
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

        /// <summary>
        /// Scopes is one string; any splitting into separate scopes is left to the code that reads
        /// it.
        /// </summary>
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
        /// Nullable, so a token with no recorded change reads as null, whereas UsuarioCadastroId is
        /// non-nullable and reads as Guid.Empty when unset.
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

        public virtual Usuario UsuarioAlteracao { get; set; }

        public virtual Usuario UsuarioCadastro { get; set; }

        public static new string GetSqlQuery()
        {
            // Unlike the Sessao and Usuario queries, the table is named without the dbo. prefix,
            // so the database resolves it against the connection's default schema.
            return "SELECT " +
				    "sc.seg04_id Id, " +
				    "sc.seg04_datacriacao DataCriacao, " +
				    "sc.seg04_diasvalidade DiasValidade, " +
				    "sc.seg04_secret Secret, " +
				    "sc.seg04_scopes Scopes, " +
				    "sc.seg02_alteracaoid UsuarioAlteracaoId, " +
				    "sc.seg02_cadastroid UsuarioCadastroId " +
            "FROM seg04_tokensapi sc ";
        }
    }
}
