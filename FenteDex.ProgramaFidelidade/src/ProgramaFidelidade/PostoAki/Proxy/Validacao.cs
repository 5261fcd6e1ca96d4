/*
 * Defines one flat JSON object for code validation. It holds colaborador fields, the
 * codigoValidacao, sale amount and quantity, product, date, time and payment form, plus discount,
 * cashback, balance, customer name, placa and cpf fields. Every property uses
 * NullValueHandling.Ignore, so Newtonsoft.Json writes only non-null values, and fields missing
 * from parsed JSON stay null. One instance can carry just the fields set for a given call.
 */
namespace FenteDex.ProgramaFidelidade.PostoAki.Proxy
{
    public class Validacao : FenteDex.Library.BaseObjects.EntityProxyBase
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string codigoColaborador { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string emailColaborador { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string nomeColaborador { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string senhaColaborador { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string codigoValidacao { get; set; }
        /// <summary>
        /// valorVenda and quantidade are nullable decimals, so base-10 amounts such as 5.79 stay
        /// exact, and null leaves the key out.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal? valorVenda { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal? quantidade { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string codigoEmpresa { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string tokenIntegracao { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string identificadorExternoProduto { get; set; }
        /// <summary>
        /// dataVenda and horaVenda are separate strings, so the date and time formats are whatever
        /// the caller writes.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string dataVenda { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string horaVenda { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string identificadorExternoFormaPagamento { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string descricaoFormaPagamento { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string parametroOpcional { get; set; }
        /// <summary>
        /// contigencia and regraInterna are nullable bools. Leaving them null omits the key, while
        /// false is written explicitly.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? contigencia { get; set; }
        /// <summary>
        /// The per-unit and total discount fields are independent. Nothing here keeps
        /// valorDescontoTotal in step with valorPorUnidadeDesconto times quantidade.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal? valorPorUnidadeDesconto { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal? valorDescontoTotal { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? regraInterna { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string chaveAutenticacao { get; set; }
        /// <summary>
        /// valorPorUnidade and valorVendaTotal also sit beside valorVenda with no check between
        /// them.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal? valorPorUnidade { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal? valorVendaTotal { get; set; }
        /// <summary>
        /// valorCashback, saldoEmPontos and saldoEmReais are nullable decimals. An explicit null or
        /// a missing key in the JSON both leave them null.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal? valorCashback { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal? saldoEmPontos { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal? saldoEmReais { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string nomeCliente { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string placa { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string cpf { get; set; }
        /// <summary>
        /// tipoCodigo and formaPagamento are free strings; no set of accepted values is enforced
        /// here.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string tipoCodigo { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string formaPagamento { get; set; }
        /// <summary>
        /// quantidadeParcela is a nullable int. Null omits the key, and a set value is written as a
        /// whole number.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? quantidadeParcela { get; set; }
    }
}
