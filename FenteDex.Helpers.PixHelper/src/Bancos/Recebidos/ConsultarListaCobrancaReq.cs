using FenteDex.Library.Enumerations;
using FenteDex.Library.Pay.Attributes;
using FenteDex.Library.Pay.Commons.Extensions;
using FenteDex.Library.Pay.Enumerators;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace FenteDex.Helpers.PixHelper.Bancos.Recebidos
{
    /// <see cref="https://developers.itau.com.br/api-reference/private/private-1_4-cobrancasPix/v2_cob_getCobsAparelhoCob"/>
    [Wallet(ServicesEnum.LISTA_COBRANCA_REQ, scope = "pix.read", verb = VerbsEnum.GET, prametersUrl = "/pix")]
    public class ConsultarListaCobrancaReq 
    {
        /// <summary>client_id da requisição</summary>
        [DefaultValue("")]
        [Parameters(ParametersEnum.Header)]
        public String client_id { get; set; }

        /// <summary>Limite máximo de dias a subtrair da data final. Limite de 90 dias de defasagem</summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        [Parameters(ParametersEnum.Query)]
        public DateTime? fim { get; set; }

        /// <summary>Data em que se iniciará os detalhes de consulta de cobranças dentro do intervalo de consulta, em caso de inclusão da cobrança dia, a consulta de cobrança será no horário posterior a meia noite.</summary>
        [Required]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        [Parameters(ParametersEnum.Query)]
        public DateTime? inicio { get; set; }

        /// <summary>Itens por página</summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        [Parameters(ParametersEnum.Query)]
        public Int32? paginacao_itensPorPagina { get; set; }

        /// <summary>Pagina atual</summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        [Parameters(ParametersEnum.Query)]
        public Int32? paginacao_paginaAtual { get; set; }

        /// <summary>CNPJ do usuário responsável pela cobrança.</summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        [Parameters(ParametersEnum.Query)]
        public String cnpj { get; set; }

        /// <summary>CPF do usuário responsável pela cobrança.</summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        [Parameters(ParametersEnum.Query)]
        public String cpf { get; set; }

        /// <summary>Determina o status esperado para as cobranças a serem retornadas na consulta.</summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue("")]
        [Parameters(ParametersEnum.Query)]
        public StatusPixEnum? status { get; set; }

        /// <summary>Identificador único da transação de cobrança.</summary>
        [Parameters(ParametersEnum.Query)]
        public String txId { get; set; }
    }

}
