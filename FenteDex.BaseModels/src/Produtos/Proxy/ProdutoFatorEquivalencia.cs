/*
 * Holds Fator and Operacao as strings; no arithmetic is applied here.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Produtos.Proxy
{
    public class ProdutoFatorEquivalencia
        : EntityProxyBase
    {
        public string Fator { get; set; }

        public string Operacao { get; set; }
    }
}
