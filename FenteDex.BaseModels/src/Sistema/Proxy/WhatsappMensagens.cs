/*
 * Message entry with long id, date-time held as text, description, message body and a number
 * string, each a field-backed get/set with no checks.
 */
namespace FenteDex.BaseModels.Sistema.Proxy
{
    using FenteDex.Library.BaseObjects;

    public partial class WhatsappMensagens : EntityProxyBase
    {
        private long _id;
        public long Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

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

        private string _mensagem;
        public string Mensagem
        {
            get { return this._mensagem; }
            set { this._mensagem = value; }
        }

        /// <summary>
        /// Numero is a string, so leading zeros or a plus sign are kept as given; no format is
        /// checked.
        /// </summary>
        private string _numero;
        public string Numero
        {
            get { return this._numero; }
            set { this._numero = value; }
        }
    }
}
