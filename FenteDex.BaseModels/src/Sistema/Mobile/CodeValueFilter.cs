/*
 * Filter entry with description, code, a double value, an optional level and child entries of the
 * same type, forming a tree.
 */
namespace FenteDex.BaseModels.Sistema.Mobile
{
    using System.Collections.Generic;

    public partial class CodeValueFilter
    {
        private string _descricao;
        public string Descricao
        {
            get { return _descricao; }
            set { _descricao = value; }
        }

        private string _codigo;
        public string Codigo
        {
            get { return _codigo; }
            set { _codigo = value; }
        }

        private double _valor;
        public double Valor
        {
            get { return _valor; }
            set { _valor = value; }
        }

        public int? Level { get; set; }

        /// <summary>
        /// Children starts null, so a leaf carries no list unless one is assigned.
        /// </summary>
        public List<CodeValueFilter> Children { get; set; }
    }
}
