/*
 * Card type picker item: string id, name, whether installments are allowed and the DFe payment
 * type.
 */
using Newtonsoft.Json;

namespace FenteDex.BaseModels.Financeiro.Combos
{
    public class ComboTipoCartao
    {
        public string Id { get; set; }
        public string Nome { get; set; }
        public bool PermiteParcelamento { get; set; }
        public string TipoPagamentoDFe { get; set; }
    }

}
