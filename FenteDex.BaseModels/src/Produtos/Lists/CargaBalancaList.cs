/*
 * List row for a scale load, with creation date, product count and last load time.
 */
using System;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Lists
{
    public class CargaBalancaList : ListBase
    {
        public int Id { get; set; }
        public DateTime DataCriacao { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Nullable, so a row may have no last load time.
        /// </summary>
        public DateTime? UltimaCarga { get; set; }
        public int QtdProdutos { get; set; }
    }
}
