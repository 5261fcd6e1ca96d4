/*
 * Chat message payload: attachment as a string, timestamp, text, and destination and origin user
 * ids held as strings.
 */
namespace FenteDex.BaseModels.Sistema.Proxy
{
    using System;

    public partial class ChatMessageData
    {
        private string _anexo;
        public string Anexo
        {
            get { return this._anexo; }
            set { this._anexo = value; }
        }

        /// <summary>
        /// A DateTime rather than the text dates used by ConversaAtiva and UsuarioChat; an unset
        /// value reads as DateTime.MinValue.
        /// </summary>
        private DateTime _dataHora;
        public DateTime DataHora
        {
            get { return this._dataHora; }
            set { this._dataHora = value; }
        }

        private string _mensagem;
        public string Mensagem
        {
            get { return this._mensagem; }
            set { this._mensagem = value; }
        }

        /// <summary>
        /// User ids are strings here, while ConversaAtiva holds the same kind of ids as Guids, so
        /// moving values between them needs parsing or formatting.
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
    }
}
