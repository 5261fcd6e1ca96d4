/*
 * Carries a TipoArquivo string and a sequence of CargaBalancaProduto items on top of
 * EntityProxyBase.
 */
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Proxy
{
    public class CargaBalancaInfo
    : EntityProxyBase
    {
        public string TipoArquivo { get; set; }

        public IEnumerable<CargaBalancaProduto> Produtos { get; set; }
    }
}
