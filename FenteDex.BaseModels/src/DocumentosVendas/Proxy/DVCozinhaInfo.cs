/*
 * Two proxies: a header with id, code, company logo and name and seller, holding an enumerable of
 * items with product code, description and quantity.
 */
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosVendas.Proxy { 
    public class CozinhaInfo : EntityProxyBase
    {
        public long Id { get; set; }
        public string Codigo { get; set; }
        public string EmpresaLogo { get; set; }
        public string EmpresaNome { get; set; }
        public string Vendedor { get; set; }
        public IEnumerable<CozinhaInfoItem> Produtos { get; set; }
    }
   
    public class CozinhaInfoItem : EntityProxyBase
    {
        public int Id { get; set; }
        /// <summary>
        /// Same long type as CozinhaInfo.Id, unlike the item's own int Id.
        /// </summary>
        public long InformacaoId { get; set; }
        public string ProdutoCodigo { get; set; }
        public string ProdutoDescricao { get; set; }
        public decimal Quantidade { get; set; }
    }
}
