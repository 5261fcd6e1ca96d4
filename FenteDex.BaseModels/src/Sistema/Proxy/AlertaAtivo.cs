/*
 * Alert entry with long id, selection and read flags, date-time as text, description, message,
 * company id and a system field held as a string. Each property is a field-backed get/set with no
 * checks.
 */
namespace FenteDex.BaseModels.Sistema.Proxy
{
    using System;
    using FenteDex.Library.BaseObjects;

    public partial class AlertaAtivo : EntityProxyBase
    {      
        private long _id;
        public long Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        private bool _selecionado;
        public bool Selecionado
        {
            get { return this._selecionado; }
            set { this._selecionado = value; }
        }

        /// <summary>
        /// DataHora is a string, not a DateTime, so its format is whatever the filler supplies and
        /// it sorts as text.
        /// </summary>
        private string _dataHora;
        public string DataHora
        {
            get { return this._dataHora; }
            set { this._dataHora = value; }
        }

        private string _descricao;
        public string Descricao
        {
            get { return this._descricao; }
            set { this._descricao = value; }
        }

        private Guid _empresaId;
        public Guid EmpresaId
        {
            get { return this._empresaId; }
            set { this._empresaId = value; }
        }

        private string _mensagem;
        public string Mensagem
        {
            get { return this._mensagem; }
            set { this._mensagem = value; }
        }

        private bool _lida;
        public bool Lida
        {
            get { return this._lida; }
            set { this._lida = value; }
        }

        /// <summary>
        /// Sistema is a string here, while other types in this document use a bool of the same
        /// name.
        /// </summary>
        private string _sistema;
        public string Sistema
        {
            get { return this._sistema; }
            set { this._sistema = value; }
        }
    }
}
