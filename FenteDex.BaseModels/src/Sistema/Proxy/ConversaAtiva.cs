/*
 * Conversation summary between an origin and a destination user: ids as Guids plus display names,
 * flags for selection, attachment and read state, last conversation date as text, and a
 * description. Each property is a field-backed get/set with no logic.
 */
namespace FenteDex.BaseModels.Sistema.Proxy
{
    using System;
    using FenteDex.Library.BaseObjects;

    public partial class ConversaAtiva : EntityProxyBase
    {
        private bool _selecionado;
        public bool Selecionado
        {
            get { return this._selecionado; }
            set { this._selecionado = value; }
        }

        /// <summary>
        /// Anexo is only a flag here, whereas ChatMessageData and NovaMensagem hold Anexo as a
        /// string.
        /// </summary>
        private bool _anexo;
        public bool Anexo
        {
            get { return this._anexo; }
            set { this._anexo = value; }
        }
        
        private string _dataUltimaConversa;
        public string DataUltimaConversa
        {
            get { return this._dataUltimaConversa; }
            set { this._dataUltimaConversa = value; }
        }

        private string _descricao;
        public string Descricao
        {
            get { return this._descricao; }
            set { this._descricao = value; }
        }

        private bool _lida;
        public bool Lida
        {
            get { return this._lida; }
            set { this._lida = value; }
        }

        /// <summary>
        /// Id and name are separate fields; nothing checks that UsuarioDestinoNome belongs to
        /// UsuarioDestinoId, and the same holds for the origin pair.
        /// </summary>
        private Guid _usuarioDestinoId;
        public Guid UsuarioDestinoId
        {
            get { return this._usuarioDestinoId; }
            set { this._usuarioDestinoId = value; }
        }
        
        private string _usuarioDestinoNome;
        public string UsuarioDestinoNome
        {
            get { return this._usuarioDestinoNome; }
            set { this._usuarioDestinoNome = value; }
        }

        private Guid _usuarioOrigemId;
        public Guid UsuarioOrigemId
        {
            get { return this._usuarioOrigemId; }
            set { this._usuarioOrigemId = value; }
        }

        private string _usuarioOrigemNome;
        public string UsuarioOrigemNome
        {
            get { return this._usuarioOrigemNome; }
            set { this._usuarioOrigemNome = value; }
        }
    }
}
