/*
 * Holds the data needed to place one financial title in a bank remittance: boleto number,
 * remittance file, carteira, CNAB layout, contract, convenio, issue date and name, plus a flag to
 * convert percentages into values.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro
{
    public class TituloFinanceiroRemessa : EntityBase
    {
        public string NumeroBoleto { get; set; }

        public long Id { get; set; }

        public string ArquivoRemessa { get; set; }

        public string Carteira { get; set; }

        public string Cnab { get; set; }

        public string Contrato { get; set; }

        public string Convenio { get; set; }

        public System.DateTime DataEmissao { get; set; }

        public bool ConverterPercentualEmValor { get; set; }

        public string Numero { get; set; }

        public string Nome { get; set; }
    }
}
