using System;
using System.Collections.Generic;
using System.Linq;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Modelo
{
    /// <summary>
    /// Shared by the emitter, the recipient and the CT-e and MDF-e parties. Every address part may
    /// be null or blank, and the EnderecoLinha properties still give a string.
    /// </summary>
    public class EmpresaViewModel
    {
        public string RazaoSocial { get; set; }
        public string NomeFantasia { get; set; }
        public string CnpjCpf { get; set; }
        public string Ie { get; set; }
        public string IeSt { get; set; }
        public string IM { get; set; }
        public string CRT { get; set; }
        public string Email { get; set; }
        public string Telefone { get; set; }
        public string EnderecoLogadrouro { get; set; }
        public string EnderecoNumero { get; set; }
        public string EnderecoComplemento { get; set; }
        public string EnderecoBairro { get; set; }
        public string Municipio { get; set; }
        public string CodigoMunicipio { get; set; }
        public string EnderecoUf { get; set; }
        public string EnderecoCep { get; set; }
        public string Pais { get; set; }

        /// <summary>
        /// Null, empty and whitespace-only parts are skipped, so no separator is doubled or left
        /// dangling. Juntar(", ", "Rua A", "", "10") gives "Rua A, 10", and all-blank parts give
        /// "".
        /// </summary>
        private static string Juntar(string separador, params string[] partes) => string.Join(separador, partes.Where(p => !string.IsNullOrWhiteSpace(p)));

        /// <summary>Logradouro, número e complemento.</summary>
        public string EnderecoLinha1 => Juntar(", ", EnderecoLogadrouro, EnderecoNumero, EnderecoComplemento);

        /// <summary>Bairro e CEP.</summary>
        public string EnderecoLinha2 => Juntar(" - ", EnderecoBairro, string.IsNullOrWhiteSpace(EnderecoCep) ? null : "CEP: " + Formatador.FormatarCEP(EnderecoCep));

        /// <summary>Município, UF e telefone.</summary>
        public string EnderecoLinha3 => Juntar(" - ", Juntar("/", Municipio, EnderecoUf), string.IsNullOrWhiteSpace(Telefone) ? null : "Fone: " + Formatador.FormatarTelefone(Telefone));

        /// <summary>Logradouro, número, complemento e bairro.</summary>
        public string EnderecoLinha4 => Juntar(" - ", EnderecoLinha1, EnderecoBairro);

        /// <summary>
        /// Each line is already joined, so an empty line drops out with its separator. With only
        /// Municipio "X" and EnderecoUf "SP" set, the result is "X/SP".
        /// </summary>
        public string EnderecoLinhaCompleto => Juntar(" - ", EnderecoLinha1, EnderecoLinha2, EnderecoLinha3);

        /// <summary>
        /// Returns EnderecoLinha4: street, number, complement and bairro, without CEP,
        /// municipality, UF or phone.
        /// </summary>
        public string EnderecoLinhaCompletoSemCep_SemRegiao => EnderecoLinha4;
    }

    public class ProdutoViewModel
    {
        public int CodigoItem { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public string InformacoesAdicionais { get; set; }
        public string Cest { get; set; }
        public string Ncm { get; set; }
        public string OCst { get; set; }
        public int Cfop { get; set; }
        public string Unidade { get; set; }
        public string CodigoCNAE { get; set; }
        public string CodigoListaServico { get; set; }
        public double Quantidade { get; set; }
        public double ValorUnitario { get; set; }
        public double ValorTotal { get; set; }
        public double ValorDesconto { get; set; }
        public double ValorAcrescimo { get; set; }
        public double ValorOutras { get; set; }
        public double BaseIcms { get; set; }
        public double ValorIcms { get; set; }
        public double AliquotaIcms { get; set; }
        public double ValorIpi { get; set; }
        public double AliquotaIpi { get; set; }
        /// <summary>
        /// Nullable, so a missing estimate is kept apart from zero.
        /// </summary>
        public double? ValorAproximadoTributos { get; set; }
        /// <summary>
        /// In the NFC-e height estimate, a value above zero adds one extra line for the item.
        /// </summary>
        public double EncInicial { get; set; }
        public double EncFinal { get; set; }
        public bool IsCombustivel { get; set; }

        /// <summary>Descrição seguida, quando há, das informações adicionais do item.</summary>
        public string DescricaoCompleta => string.IsNullOrWhiteSpace(InformacoesAdicionais) ? Descricao : $"{Descricao}\n{InformacoesAdicionais}";
    }

    /// <summary>
    /// In the NFC-e height estimate, Desconto and OutrasDespesas each add a line only when above
    /// zero. Zero or negative values add nothing.
    /// </summary>
    public class CalculoImpostoViewModel
    {
        public double? ValorAproximadoTributos { get; set; }
        public double? ValorAproximadoTributos_Internacional { get; set; }
        public double? ValorAproximadoTributos_Federal { get; set; }
        public double? ValorAproximadoTributos_Estadual { get; set; }
        public double? ValorAproximadoTributos_Municipal { get; set; }
        public double BaseCalculoIcms { get; set; }
        public double ValorIcms { get; set; }
        public double BaseCalculoIcmsSt { get; set; }
        public double ValorIcmsSt { get; set; }
        public double ValorTotalProdutos { get; set; }
        public double ValorFrete { get; set; }
        public double ValorSeguro { get; set; }
        public double Desconto { get; set; }
        public double ValorII { get; set; }
        public double ValorIpi { get; set; }
        public double ValorPis { get; set; }
        public double ValorCofins { get; set; }
        public double ValorInss { get; set; }
        public double ValorIr { get; set; }
        public double ValorCsll { get; set; }
        public double OutrasDespesas { get; set; }
        public double ValorTotalNota { get; set; }
        public double vFCPUFDest { get; set; }
        public double vICMSUFDest { get; set; }
        public double vICMSUFRemet { get; set; }
        public double ValorIs { get; set; }
        public double ValorCbs { get; set; }
        public double ValorIbs { get; set; }
    }

    public class CalculoIssqnViewModel
    {
        public string InscricaoMunicipal { get; set; }
        public double? ValorTotalServicos { get; set; }
        public double? BaseIssqn { get; set; }
        public double? ValorIssqn { get; set; }
        public double? Aliquota { get; set; }
        public bool Mostrar { get; set; }
    }

    public class TransportadoraViewModel
    {
        public string RazaoSocial { get; set; }
        public string CnpjCpf { get; set; }
        public string Ie { get; set; }
        public string EnderecoLogadrouro { get; set; }
        public string Municipio { get; set; }
        public string EnderecoUf { get; set; }
        public string CodigoAntt { get; set; }
        public string Placa { get; set; }
        public string VeiculoUf { get; set; }
        public string TipoVeiculo { get; set; }
        public int ModalidadeFrete { get; set; }
        /// <summary>
        /// Nullable volume and weight fields keep "not given" apart from zero.
        /// </summary>
        public double? QuantidadeVolumes { get; set; }
        public string Especie { get; set; }
        public string Marca { get; set; }
        public string Numeracao { get; set; }
        public double? PesoBruto { get; set; }
        public double? PesoLiquido { get; set; }

        /// <summary>modFrete da NF-e com a sua descrição.</summary>
        public string ModalidadeFreteString
        {
            get
            {
                // Codes outside the list, such as 5, fall back to the bare number with no
                // description.
                switch (ModalidadeFrete)
                {
                    case 0: return "0 - Por conta do Remetente";
                    case 1: return "1 - Por conta do Destinatário";
                    case 2: return "2 - Por conta de Terceiros";
                    case 3: return "3 - Próprio, por conta do Remetente";
                    case 4: return "4 - Próprio, por conta do Destinatário";
                    case 9: return "9 - Sem Transporte";
                    default: return ModalidadeFrete.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Date and value are nullable, so an installment may lack either one.
    /// </summary>
    public class DuplicataViewModel
    {
        public string Numero { get; set; }
        public DateTime? Vecimento { get; set; }
        public double? Valor { get; set; }
    }

    public class PagamentoViewModel
    {
        public double valorPagto { get; set; }
        public string indicadorPgto { get; set; }
        public string FormaPgto { get; set; }
        public string tipoIntegracao { get; set; }
        public string Bandeira { get; set; }
        public string CNPJ { get; set; }
        public string CodigoAutorizacao { get; set; }
        public string Nsu { get; set; }
        public int Parcela { get; set; }

        /// <summary>
        /// Splits the enum name where a lowercase letter meets an uppercase one, and turns each
        /// underscore into a space. A member named CartaoCredito or Cartao_Credito gives "Cartao
        /// Credito". A run of capitals or digits is not split.
        /// </summary>
        private static string Descricao(Enum valor) => System.Text.RegularExpressions.Regex.Replace(valor.ToString(), "(?<=[a-z])(?=[A-Z])|_", " ");

        /// <summary>indPag: 0 à vista, 1 a prazo.</summary>
        public string Get_indicadorPgto(int codigo) => Enum.IsDefined(typeof(Enum_NFe_YA01_indPag), codigo) ? Descricao((Enum_NFe_YA01_indPag)codigo) : codigo.ToString();

        /// <summary>tPag da NF-e (01 dinheiro, 03 cartão de crédito ...).</summary>
        public string Get_FormaPgto(int codigo) => Enum.IsDefined(typeof(Enum_NFe_YA01_tPag), codigo) ? Descricao((Enum_NFe_YA01_tPag)codigo) : codigo.ToString();

        /// <summary>tpIntegra: 1 TEF, 2 POS.</summary>
        public string Get_tipoIntegracao(int codigo) => Enum.IsDefined(typeof(Enum_NFe_YA04_tpIntegra), codigo) ? ((Enum_NFe_YA04_tpIntegra)codigo).ToString().ToUpper() : codigo.ToString();

        /// <summary>tBand da NF-e.</summary>
        public string Get_Bandeira(int codigo)
        {
            // Only codes 1 to 9 have names. Any other code, zero included, prints "Outros" rather
            // than the number, unlike the enum-based getters.
            switch (codigo)
            {
                case 1: return "Visa";
                case 2: return "Mastercard";
                case 3: return "American Express";
                case 4: return "Sorocred";
                case 5: return "Diners Club";
                case 6: return "Elo";
                case 7: return "Hipercard";
                case 8: return "Aura";
                case 9: return "Cabal";
                default: return "Outros";
            }
        }

        /// <summary>Código da credenciadora do CF-e SAT (cAdmC).</summary>
        public string Get_BandeiraSat(int codigo) => codigo.ToString("000");
    }

    public class EventosViewModel
    {
        public int SequenciaEvento { get; set; }
        public int TipoEvento { get; set; }
        public string Descricao { get; set; }
        public string Correcao { get; set; }
        public string Protocolo { get; set; }
        public DateTime? DataHoraEnvio { get; set; }
        public DateTime? DataHoraRecibimento { get; set; }
    }

    public class DocumentoViewModel
    {
        public string TipoDocumento { get; set; }
        public string CpfCnpj { get; set; }
        public string SerieNumeroDoc { get; set; }
    }

    public class QuantidadeValorViewModel
    {
        public string Nome { get; set; }
        public double Valor { get; set; }
        public int CodigoDaUnidade { get; set; }
        public string TipoMedicao { get; set; }
        public double QtdeCarga { get; set; }
    }

    public class Cidades
    {
        public string Codigo { get; set; }
        public string Cidade { get; set; }
        public string UF { get; set; }
    }
}
