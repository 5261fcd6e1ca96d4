/*
 * Request for sending one e-mail, holding recipients, subject, body, attachments, priority and the
 * server settings to send with: SMTP host and port, credentials, SSL, server type, and client id,
 * secret and JSON key fields. EmailAnexo pairs a base64 payload with a file name. Only SSL and
 * UtilizaCredenciais start true, so a new request uses both unless a caller turns them off; every
 * other property starts at its type default.
 */
namespace FenteDex.BaseModels.Sistema.Proxy
{
    using System.Collections.Generic;
    using System.Net.Mail;
    using FenteDex.BaseModels.CentralMensagens.Enums;
    using FenteDex.Library.BaseObjects;

    public partial class EnviarEmail : EntityProxyBase
    {
        /// <summary>
        /// Anexos em base64
        /// </summary>
        public List<EmailAnexo> Anexos { get; set; }

        private string _assunto;
        public string Assunto
        {
            get { return this._assunto; }
            set { this._assunto = value; }
        }

        /// <summary>
        /// Client Id do Host
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Client Secret do Host
        /// </summary>
        public string ClientSecret { get; set; }

        /// <summary>
        /// CopiaPara and Destinatario are single strings, so several addresses, if used, share one
        /// string whose separator is not set here.
        /// </summary>
        private string _copiaPara;
        public string CopiaPara
        {
            get { return this._copiaPara; }
            set { this._copiaPara = value; }
        }

        private string _destinatario;
        public string Destinatario
        {
            get { return this._destinatario; }
            set { this._destinatario = value; }
        }

        private string _empresaId;
        public string EmpresaId
        {
            get { return this._empresaId; }
            set { this._empresaId = value; }
        }

        /// <summary>
        /// Chave Json Vinculada para envio
        /// </summary>
        public string EmailJsonKey { get; set; }

        /// <summary>
        /// Chave Json da conta que está enviando o e-mail
        /// </summary>
        public string EmailJsonKeyNome { get; set; }

        /// <summary>
        /// Html is a plain flag; the body in Mensagem is not checked against it.
        /// </summary>
        private bool _html;
        public bool Html
        {
            get { return this._html; }
            set { this._html = value; }
        }

        /// <summary>
        /// Informa se o app está em uma estação Holding
        /// </summary>
        public bool IsHolding { get; set; }

        private string _mensagem;
        public string Mensagem
        {
            get { return this._mensagem; }
            set { this._mensagem = value; }
        }

        /// <summary>
        /// Porta do smtp
        /// </summary>
        public int PortaBeltaDex { get; set; }

        /// <summary>
        /// MailPriority comes from System.Net.Mail, and an unset value is its zero member, Normal.
        /// </summary>
        private MailPriority _prioridade;
        public MailPriority Prioridade
        {
            get { return this._prioridade; }
            set { this._prioridade = value; }
        }

        private string _remetente;
        public string Remetente
        {
            get { return this._remetente; }
            set { this._remetente = value; }
        }

        private string _senha;
        public string Senha
        {
            get { return this._senha; }
            set { this._senha = value; }
        }

        /// <summary>
        /// Smtp and SmtpPorta are separate from PortaBeltaDex above; nothing here ties the two port
        /// values together.
        /// </summary>
        private string _smtp;
        public string Smtp
        {
            get { return this._smtp; }
            set { this._smtp = value; }
        }

        private int _smtpPorta;
        public int SmtpPorta
        {
            get { return this._smtpPorta; }
            set { this._smtpPorta = value; }
        }

        private bool _ssl = true;
        public bool SSL
        {
            get { return this._ssl; }
            set { this._ssl = value; }
        }

        /// <summary>
        /// TipoEnvio is a bare int whose values are not defined in this class; TipoServidorEmail
        /// below is an enum from the CentralMensagens enums namespace.
        /// </summary>
        private int _tipoEnvio;
        public int TipoEnvio
        {
            get { return this._tipoEnvio; }
            set { this._tipoEnvio = value; }
        }

        private TipoServidorEmail _tipoServidorEmail;
        public TipoServidorEmail TipoServidorEmail
        {
            get { return this._tipoServidorEmail; }
            set { this._tipoServidorEmail = value; }
        }

        /// <summary>
        /// UsuarioId and EmpresaId are strings here rather than Guids, so no format is checked on
        /// assignment.
        /// </summary>
        private string _usuarioId;
        public string UsuarioId
        {
            get { return this._usuarioId; }
            set { this._usuarioId = value; }
        }

        private bool _utilizaCredenciais = true;
        public bool UtilizaCredenciais
        {
            get { return this._utilizaCredenciais; }
            set { this._utilizaCredenciais = value; }
        }
    }

    public partial class EmailAnexo
    {
        /// <summary>
        /// Base64 holds the encoded content; decoding and size checks are not done in this class.
        /// </summary>
        public string Base64 { get; set; }

        public string Filename { get; set; }
    }
}
