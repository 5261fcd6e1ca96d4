/*
 * A seller's profile for POS use: code, name, Identfid, Senha, last sale date, discount and
 * totals-hiding permissions, caixeiro flag and the linked CaixaInfoPOS. DataUltimaVenda is null
 * when no date is set.
 */
using System;
using FenteDex.BaseModels.Financeiro.Proxy.POS;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades.Proxy.POS
{
    public class VendedorInfoPOS : EntityProxyBase
    {
        public string Codigo { get; set; }
        public DateTime? DataUltimaVenda { get; set; }
        public string Identfid { get; set; }
        public bool IsCaixeiro { get; set; }
        public bool IsDescontoItemProduto { get; set; }
        public bool IsDescontoItemCombustivel { get; set; }
        public bool IsOcultarTotais { get; set; }
        public string Nome { get; set; }
        public string Senha { get; set; }
        public bool Vendedor { get; set; }
        public CaixaInfoPOS Caixa { get; set; }
    }
}
