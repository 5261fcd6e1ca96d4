/*
 * List row for a fiscal group with CFOP, CEST and NCM codes, PIS and COFINS tax situation codes, a
 * count, a product type and a system flag.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Lists
{
    public class GrupoFiscalList : ListBase
    {
        public int Id { get; set; }
        public string CFOPNFe { get; set; }
        public string CFPNFCe { get; set; }
        public string CodigoCEST { get; set; }
        public string CodigoNCM { get; set; }
        public string CstCOFINSVenda { get; set; }
        public string CstPISVenda { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Qtde is a 64-bit integer.
        /// </summary>
        public long Qtde { get; set; }
        public bool Sistema { get; set; }
        public int TipoProduto { get; set; }
    }
}
