/*
 * TPCartao holds a card type's Codigo, Nome, PermiteParcelamento flag and TipoPagamentoDFe, and
 * the Cartao, FinanceiroDocumentoInfo and ProdutoValorPersonalizado records linked to it; no Id
 * property is declared.
 */
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;
using FenteDex.BaseModels.Financeiro;
using FenteDex.BaseModels.Produtos;

namespace FenteDex.BaseModels.Sistema
{
    public class TPCartao : EntityBase
    {
        public string Codigo { get; set; }
        public string Nome { get; set; }
        public bool PermiteParcelamento { get; set; }
        public string TipoPagamentoDFe { get; set; }
        public virtual ICollection<Cartao> Cartoes { get; set; }
        public virtual ICollection<FinanceiroDocumentoInfo> FinanceiroDocumentosInfo { get; set; }
        public virtual ICollection<ProdutoValorPersonalizado> ProdutoValorPersonalizado { get; set; }
    }
}
