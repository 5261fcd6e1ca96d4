using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.Pay.Enumerators;

namespace FenteDex.Helpers.PixHelper.Bancos.ObjCommons {
    /// <summary>
    /// Devolução de um Pix
    /// </summary>
    public class Devolucao {

        /// <summary>
        /// id gerado pelo cliente para previnir duplicidades
        /// </summary>
        [Required()]
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string id { get; set; }

        /// <summary>
        /// Horario da solicitação e dos movimentos da devolução
        /// </summary>
        [Required()]
        public Horario horario { get; set; }

        /// <summary>
        /// Id gerado pelo receedor (quem chama a api)
        /// </summary>
        [Required()]
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string rtrId { get; set; }

        /// <summary>
        /// Status (se foi devolvido ou negado)
        /// </summary>
        [Required()]
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public StatusDevolucaoEnum? status { get; set; }

        /// <summary>
        /// Valor devolvido
        /// </summary>
        [Required()]
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string valor { get; set; }
    }

    /// <summary>
    /// Informação do pagador
    /// </summary>
    public class EntidadePix {

        /// <summary>
        /// CPF do pagador
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string cpf { get; set; }

        /// <summary>
        /// CNPJ do pagador
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string cnpj { get; set; }

        /// <summary>
        /// Nome do pagador
        /// </summary>
        [Required()]
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string nome { get; set; }
    }

    /// <summary>
    /// Data em que aconteceu a devolução
    /// </summary>
    public class Horario {

        /// <summary>
        /// Data em que foi liquidada a devolução
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTimeOffset liquidacao { get; set; }

        /// <summary>
        /// Data em que foi solicitada a devolução
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTimeOffset solicitacao { get; set; }
    }

    /// <summary>
    /// Name/value pair sent or returned in infoAdicionais on a charge. Both fields are marked
    /// Required, yet null values are left out of the JSON, so Required only matters where something
    /// runs DataAnnotations validation; the serializer never enforces it.
    /// </summary>
    public class InformacaoAdicional {

        /// <summary>
        /// Nome da informação adicional
        /// </summary>
        [Required()]
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string nome { get; set; }

        /// <summary>
        /// Valor da informação adicional
        /// </summary>
        [Required()]
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string valor { get; set; }
    }
    /// <summary>
    /// Location attached to a charge (loc in the charge query response). The id is a nullable long
    /// despite the DefaultValue of an empty string; a long never equals that string, so
    /// DefaultValueHandling.Ignore drops it only when it is null. The other three fields are
    /// strings, so they are omitted both when null and when empty.
    /// </summary>
    public class Location {

        /// <summary>
        /// Id da localização
        /// </summary>
        [Required()]
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public long? id { get; set; }

        /// <summary>
        /// Localização
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string location { get; set; }

        /// <summary>
        /// Tipo de cobrança
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string tipoCob { get; set; }

        /// <summary>
        /// Criação da localização
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string criacao { get; set; }
    }

    /// <summary>
    /// Informações sobre paginação
    /// </summary>
    public class Paginacao {

        /// <summary>
        /// Quantidade de itens por página
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? itensPorPagina { get; set; }

        /// <summary>
        /// Página atual
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? paginaAtual { get; set; }

        /// <summary>
        /// Quantidade de páginas
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? quantidadeDePaginas { get; set; }

        /// <summary>
        /// Quantidade total de itens
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? quantidadeTotalDeItens { get; set; }
    }

    /// <summary>
    /// Parametrôs de consulta de Pix
    /// </summary>
    public class Parametro {

        /// <summary>
        /// CNPJ do dono da Chave do Pix
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string cnpj { get; set; }

        /// <summary>
        /// CPF do dono da Chave do Pix
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string cpf { get; set; }

        /// <summary>
        /// Data final da consulta
        /// </summary>
        [Required()]
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime? fim { get; set; }

        /// <summary>
        /// Data inicial da consulta
        /// </summary>
        [Required()]
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTime? inicio { get; set; }

        /// <summary>
        /// Objeto com informações para paginação
        /// </summary>
        [Required()]
        public Paginacao paginacao { get; set; }

        /// <summary>
        /// Status da consulta
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public StatusPixEnum? status { get; set; }

        /// <summary>
        /// Chave de identificação da cobrança Pix (opcional)
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string txId { get; set; }
    }

    /// <summary>
    /// Obj de recebimento de Pix
    /// </summary>
    public class PixRecebido {

        /// <summary>
        /// Chave do Pix
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string chave { get; set; }

        /// <summary>
        /// Devolução do Pix
        /// </summary>
        public Devolucao[] devolucoes { get; set; }

        /// <summary>
        /// Identificação ponta a ponta da transação realizada
        /// </summary>
        [Required()]
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string endToEndId { get; set; }

        /// <summary>
        /// Horário em que foi realizado o Pix
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DateTimeOffset horario { get; set; }

        /// <summary>
        /// Informações adicionais do pagador
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string infoPagador { get; set; }

        /// <summary>
        /// Informações do pagador
        /// </summary>
        public EntidadePix pagador { get; set; }

        /// <summary>
        /// Valor pago
        /// </summary>
        [Required()]
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public decimal? valor { get; set; }

        /// <summary>
        /// Id do pix
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string txid { get; set; }
    }

    /// <summary>
    /// Amount block of a charge. Both fields are strings, not decimals, so the amount goes on the
    /// wire exactly as the caller formats it, and nothing here checks the decimal separator or
    /// scale. An empty string equals the DefaultValue and is dropped from the JSON, so a blank
    /// original disappears from the body instead of being sent as an empty value.
    /// </summary>
    public class Valor {

        /// <summary>
        /// Rules for value changes. If present, indicates the value rules for payment. If not present, the default value rule apply, that is, no value change is allowed.
        /// </summary>
        [Required()]
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string modalidadeAlteracao { get; set; }

        /// <summary>
        /// Valor original da cobrança
        /// </summary>
        [Required()]
        [DefaultValue("")]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string original { get; set; }
    }
}
