/*
 * Session entity with creation, expiry and logoff times, a heartbeat retry count, history, MQId,
 * origin IP, online flag, result, logoff type, token and owning user. Every property is a
 * field-backed get/set with no logic, so any state change is made by the code that loads and saves
 * the object. The static query maps each column to a property by alias and adds no join, so the
 * Usuario navigation property is not filled by it.
 */
namespace FenteDex.BaseModels.Seguranca
{
    using System;
    using FenteDex.Library.BaseObjects;

    public partial class Sessao : EntityBase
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
        /// Null means no expiry is stored; DataCriacao is not nullable, so a missing creation time
        /// would read as DateTime.MinValue instead.
        /// </summary>
        private DateTime? _dataExpiracao;
        public DateTime? DataExpiracao
        {
            get
            {
                return this._dataExpiracao;
            }
            set
            {
                this._dataExpiracao = value;
            }
        }
        /// <summary>
        /// Null while no logoff time is stored; TipoLogoff beside it is free text with no fixed set
        /// of values here.
        /// </summary>
        private DateTime? _dataLogoff;
        public DateTime? DataLogoff
        {
            get
            {
                return this._dataLogoff;
            }
            set
            {
                this._dataLogoff = value;
            }
        }
        /// <summary>
        /// Plain counter with no increment logic in this class; it starts at 0 on a new instance
        /// and changes only when a caller sets it.
        /// </summary>
        private int _heartbeatTryCount;
        public int HeartbeatTryCount
        {
            get
            {
                return this._heartbeatTryCount;
            }
            set
            {
                this._heartbeatTryCount = value;
            }
        }
        private string _historico;
        public string Historico
        {
            get
            {
                return this._historico;
            }
            set
            {
                this._historico = value;
            }
        }
        private string _mQId;
        public string MQId
        {
            get
            {
                return this._mQId;
            }
            set
            {
                this._mQId = value;
            }
        }
        private string _ipOrigem;
        public string IpOrigem
        {
            get
            {
                return this._ipOrigem;
            }
            set
            {
                this._ipOrigem = value;
            }
        }
        private bool _online;
        public bool Online
        {
            get
            {
                return this._online;
            }
            set
            {
                this._online = value;
            }
        }
        private string _resultado;
        public string Resultado
        {
            get
            {
                return this._resultado;
            }
            set
            {
                this._resultado = value;
            }
        }
        private string _tipoLogoff;
        public string TipoLogoff
        {
            get
            {
                return this._tipoLogoff;
            }
            set
            {
                this._tipoLogoff = value;
            }
        }
        private string _token;
        public string Token
        {
            get
            {
                return this._token;
            }
            set
            {
                this._token = value;
            }
        }
        /// <summary>
        /// Nullable Guid read from seg02_id in the query, so a session row with no user maps to
        /// null.
        /// </summary>
        private Guid? _usuarioId;
        public Guid? UsuarioId
        {
            get
            {
                return this._usuarioId;
            }
            set
            {
                this._usuarioId = value;
            }
        }

        public virtual Usuario Usuario { get; set; }

        public static new string GetSqlQuery()
        {
            // Selects from dbo.seg03_sessoes aliased sa with every column aliased to its property;
            // the trailing space after the alias keeps any appended text a separate token.
            return "SELECT " +
				    "sa.seg03_id Id, " +
				    "sa.seg02_id UsuarioId, " +
				    "sa.seg03_datacriacao DataCriacao, " +
				    "sa.seg03_dataexpiracao DataExpiracao, " +
				    "sa.seg03_datalogoff DataLogoff, " +
				    "sa.seg03_heartbeattrycount HeartbeatTryCount, " +
				    "sa.seg03_historico Historico, " +
				    "sa.seg03_mqid MQId, " +
				    "sa.seg03_iporigem IpOrigem, " +
				    "sa.seg03_online Online, " +
				    "sa.seg03_resultado Resultado, " +
				    "sa.seg03_tipologoff TipoLogoff, " +
				    "sa.seg03_token Token " +
            "FROM dbo.seg03_sessoes sa ";
        }
    }
}
