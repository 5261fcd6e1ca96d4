/*
 * Proxy shape for a product line of a referenced document: code, description, quantity, unit, unit
 * and total values and ValorAD.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais
{
    public class DFRefProduto : EntityProxyBase
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public decimal Quantidade { get; set; }
        public string Unidade { get; set; }
        public decimal ValorAD { get; set; }
        public decimal ValorTotal { get; set; }
        public decimal ValorUnitario { get; set; }
    }
}
