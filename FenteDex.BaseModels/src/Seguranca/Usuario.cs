/*
 * User entity holding login, password fields, two-factor setup data, several flags and a dashboard
 * refresh value, with collections of profile links and resource links. Every scalar property is a
 * field-backed get/set with no checks. The static query reads all twelve scalar columns from
 * dbo.seg02_usuarios, aliased to property names, and does not touch the two collections.
 */
namespace FenteDex.BaseModels.Seguranca
{
    using System;
    using System.Collections.Generic;
    using FenteDex.BaseModels.Relacionamentos;
    using FenteDex.Library.BaseObjects;

    public partial class Usuario : EntityBase
    {
        private Guid _id;
        public Guid Id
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

        /// <summary>
        /// Nullable int, so a user with no stored refresh value reads as null rather than 0; no
        /// unit is fixed in this class.
        /// </summary>
        private int? _dashboardTempoAtualizacao;
        public int? DashboardTempoAtualizacao
        {
            get
            {
                return this._dashboardTempoAtualizacao;
            }
            set
            {
                this._dashboardTempoAtualizacao = value;
            }
        }

        private bool _desativado;
        public bool Desativado
        {
            get
            {
                return this._desativado;
            }
            set
            {
                this._desativado = value;
            }
        }

        private bool _forcaAlterarSenha;
        public bool ForcaAlterarSenha
        {
            get
            {
                return this._forcaAlterarSenha;
            }
            set
            {
                this._forcaAlterarSenha = value;
            }
        }

        /// <summary>
        /// Kept exactly as set on the object; only the query below lowercases it when reading from
        /// the table.
        /// </summary>
        private string _login;
        public string Login
        {
            get
            {
                return this._login;
            }
            set
            {
                this._login = value;
            }
        }

        private bool _permiteLoginSecundario;
        public bool PermiteLoginSecundario
        {
            get
            {
                return this._permiteLoginSecundario;
            }
            set
            {
                this._permiteLoginSecundario = value;
            }
        }

        private string _qrCodeSetup;
        public string QrCodeSetup
        {
            get
            {
                return this._qrCodeSetup;
            }
            set
            {
                this._qrCodeSetup = value;
            }
        }

        /// <summary>
        /// Senha and SenhaHash are separate properties with no link in this class, so setting one
        /// does not update the other.
        /// </summary>
        private string _senha;
        public string Senha
        {
            get
            {
                return this._senha;
            }
            set
            {
                this._senha = value;
            }
        }

        private string _senhaHash;
        public string SenhaHash
        {
            get
            {
                return this._senhaHash;
            }
            set
            {
                this._senhaHash = value;
            }
        }

        /// <summary>
        /// QrCodeSetup and SetupCode are plain strings read straight from their columns; nothing
        /// here generates or validates them.
        /// </summary>
        private string _setupCode;
        public string SetupCode
        {
            get
            {
                return this._setupCode;
            }
            set
            {
                this._setupCode = value;
            }
        }

        private bool _sistema;
        public bool Sistema
        {
            get
            {
                return this._sistema;
            }
            set
            {
                this._sistema = value;
            }
        }

        /// <summary>
        /// The explicit false matches the bool default, so a new instance starts with two-factor
        /// off until it is set or loaded.
        /// </summary>
        private bool _twoFactor = false;
        public bool TwoFactor
        {
            get
            {
                return this._twoFactor;
            }
            set
            {
                this._twoFactor = value;
            }
        }
        /// <summary>
        /// Neither collection has an initialiser, so both stay null on a new instance, and on one
        /// loaded by the query, until something assigns them.
        /// </summary>
        public virtual ICollection<REL11_SEG01XSEG02XENT01> Perfis { get; set; }

        public virtual ICollection<REL12_ENT01XSEG02XRecursos> Recursos { get; set; }

        public static new string GetSqlQuery()
        {
            // The id column is cast to VARCHAR(40) and the login passed through LOWER, so a login
            // stored as "Admin" comes back as "admin"; every other column comes back as stored.
            return "SELECT " +
				    "CAST(su.seg02_id AS VARCHAR(40)) Id, " +
				    "su.seg02_dashboardtempoatualizacao DashboardTempoAtualizacao, " +
				    "su.seg02_desativado Desativado, " +
				    "su.seg02_forcaalterarsenha ForcaAlterarSenha, " +
				    "LOWER(su.seg02_login) Login, " +
				    "su.seg02_permiteloginsecundario PermiteLoginSecundario, " +
				    "su.seg02_qrcodesetup QrCodeSetup, " +
				    "su.seg02_senha Senha, " +
				    "su.seg02_senhahash SenhaHash, " +
				    "su.seg02_setupcode SetupCode, " +
				    "su.seg02_sistema Sistema, " +
				    "su.seg02_twofactor TwoFactor " +
            "FROM dbo.seg02_usuarios su ";
        }
    }
}
