/*
 * Flat row for listing LMC sheets, carrying the product code, product name and user as text
 * instead of navigations.
 */
#region Using Directives

using System;
using FenteDex.Library.BaseObjects;

#endregion

namespace FenteDex.BaseModels.LivrosFiscais.Lists
{
    public class LMCList : ListBase
    {
        public int Id { get; set; }
        public DateTime Data { get; set; }
        public int Folha { get; set; }
        public int ProdutoId { get; set; }
        public string ProdutoCodigo { get; set; }
        public string ProdutoNome { get; set; }
        /// <summary>
        /// These figures are double while the matching LMC fields are decimal, so filling them
        /// needs an explicit cast, and a value such as 0.1 becomes the nearest double.
        /// </summary>
        public double EstoqueAbertura { get; set; }
        public double TotalRecebido { get; set; }
        public double VolumeDisponivel { get; set; }
        public double VolumeVendido { get; set; }
        public double EstoqueEscriturado { get; set; }
        public double EstoqueFechamento { get; set; }
        public bool IsPerdasSobrasDentroTolerado { get; set; }
        public double PerdasSobras { get; set; }

        public string Usuario { get; set; }
    }
}
