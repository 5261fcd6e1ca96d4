/*
 * Placement record for a dashboard component per company and user: string id, name, description
 * and image, plus row, column and size values for its grid position. It derives from EntityBase
 * but declares no GetSqlQuery of its own. Each property is a field-backed get/set.
 */
namespace FenteDex.BaseModels.Sistema.Proxy
{
    using System;
    using FenteDex.Library.BaseObjects;
    public partial class DashboardComponentesParametrizados : EntityBase
    {
        /// <summary>
        /// The id is a string, unlike the Guid company and user ids further down.
        /// </summary>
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

        /// <summary>
        /// Coluna, Linha, TamanhoColuna and TamanhoLinha are plain ints with no range checks, so
        /// zero or negative values are stored as given and nothing here checks overlap between
        /// components.
        /// </summary>
        private int _coluna;
        public int Coluna
        {
            get
            {
                return this._coluna;
            }
            set
            {
                this._coluna = value;
            }
        }

        private string _descricao;
        public string Descricao
        {
            get
            {
                return this._descricao;
            }
            set
            {
                this._descricao = value;
            }
        }

        /// <summary>
        /// EmpresaId and UsuarioId are non-nullable Guids, so an unset value is Guid.Empty rather
        /// than null.
        /// </summary>
        private Guid _empresaId;
        public Guid EmpresaId
        {
            get
            {
                return this._empresaId;
            }
            set
            {
                this._empresaId = value;
            }
        }

        /// <summary>
        /// Imagem is a string; its encoding is not fixed by this class.
        /// </summary>
        private string _imagem;
        public string Imagem
        {
            get
            {
                return this._imagem;
            }
            set
            {
                this._imagem = value;
            }
        }

        private int _linha;
        public int Linha
        {
            get
            {
                return this._linha;
            }
            set
            {
                this._linha = value;
            }
        }

        private string _nome;
        public string Nome
        {
            get
            {
                return this._nome;
            }
            set
            {
                this._nome = value;
            }
        }

        private int _tamanhoColuna;
        public int TamanhoColuna
        {
            get
            {
                return this._tamanhoColuna;
            }
            set
            {
                this._tamanhoColuna = value;
            }
        }

        private int _tamanhoLinha;
        public int TamanhoLinha
        {
            get
            {
                return this._tamanhoLinha;
            }
            set
            {
                this._tamanhoLinha = value;
            }
        }

        private Guid _usuarioId;
        public Guid UsuarioId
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
    }
}
