/*
 * Activation settings for a company: id, activated flag, activation key with a separate salt
 * string, code, name, note and profile name. Every property is a field-backed get/set, so no
 * hashing or key check takes place here.
 */
namespace FenteDex.BaseModels.Sistema.Proxy
{
    using System;
    using FenteDex.Library.BaseObjects;

    public partial class EmpresaAtivacaoConfiguracao : EntityBase
    {
        private Guid _id;
        public Guid Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        private bool _ativado;
        public bool Ativado
        {
            get { return this._ativado; }
            set { this._ativado = value; }
        }

        /// <summary>
        /// ChaveAtivacao and ChaveAtivacaoSalt are stored side by side as strings; no code here
        /// combines them.
        /// </summary>
        private string _chaveAtivacao;
        public string ChaveAtivacao
        {
            get { return this._chaveAtivacao; }
            set { this._chaveAtivacao = value; }
        }

        private string _chaveAtivacaoSalt;
        public string ChaveAtivacaoSalt
        {
            get { return this._chaveAtivacaoSalt; }
            set { this._chaveAtivacaoSalt = value; }
        }

        private string _codigo;
        public string Codigo
        {
            get { return this._codigo; }
            set { this._codigo = value; }
        }

        private string _nome;
        public string Nome
        {
            get { return this._nome; }
            set { this._nome = value; }
        }

        private string _observacao;
        public string Observacao
        {
            get { return this._observacao; }
            set { this._observacao = value; }
        }

        /// <summary>
        /// Perfil is a string here, not a reference to the Perfil entity.
        /// </summary>
        private string _perfil;
        public string Perfil
        {
            get { return this._perfil; }
            set { this._perfil = value; }
        }
    }
}
