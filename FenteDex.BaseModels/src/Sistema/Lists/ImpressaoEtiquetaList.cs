/*
 * List row for a label print entry: id, creation date, description, label text, last print time
 * and product count, each a field-backed property.
 */
namespace FenteDex.BaseModels.Sistema.Lists
{
    using System;
    using FenteDex.Library.BaseObjects;

    public partial class ImpressaoEtiquetaList : ListBase
    {
        private int _id;
        public int Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        private DateTime _dataCriacao;
        public DateTime DataCriacao
        {
            get { return this._dataCriacao; }
            set { this._dataCriacao = value; }
        }

        private string _descricao;
        public string Descricao
        {
            get { return this._descricao; }
            set { this._descricao = value; }
        }

        private string _etiqueta;
        public string Etiqueta
        {
            get { return this._etiqueta; }
            set { this._etiqueta = value; }
        }

        /// <summary>
        /// Null when no print time is stored, unlike DataCriacao, which as a non-nullable DateTime
        /// always holds a value.
        /// </summary>
        private DateTime? _ultimaImpressao;
        public DateTime? UltimaImpressao
        {
            get { return this._ultimaImpressao; }
            set { this._ultimaImpressao = value; }
        }

        /// <summary>
        /// Plain int count set by whoever fills the row; it is not derived from any collection
        /// here.
        /// </summary>
        private int _qtdProdutos;
        public int QtdProdutos
        {
            get { return this._qtdProdutos; }
            set { this._qtdProdutos = value; }
        }
    }
}
