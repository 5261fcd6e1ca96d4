/*
 * Result of a CPF or CNPJ lookup: name, trade name, address, IBGE municipality, CNAE, state
 * registration with its own UF, cadastral status and Erro and Servico texts, all as strings.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Auxiliares
{
    public class CpfCnpjData
    {
        public string Bairro { get; set; }

        public string CEP { get; set; }

        public string CNAEFiscal { get; set; }
        //
        // Resumo:
        //     CPF ou CNPJ
        //
        // Valor da propriedade:
        //     CPF ou CNPJ
        public string CPFCNPJ { get; set; }

        public string Cidade { get; set; }

        public string Complemento { get; set; }

        /// <summary>
        /// Dates are strings, kept in whatever format the lookup returns, so parse before
        /// comparing.
        /// </summary>
        public string DtCadastramento { get; set; }

        public string DtSituacaoCadastral { get; set; }

        public string Erro { get; set; }

        public string Fantasia { get; set; }

        public string IE { get; set; }

        public string Logradouro { get; set; }

        public string MunicipioIBGE { get; set; }

        public string NomeRazaoSocial { get; set; }

        public string Numero { get; set; }

        public string Servico { get; set; }

        public string SituacaoCadastral { get; set; }

        public string UF { get; set; }

        public string UF_IE { get; set; }
    }
}
