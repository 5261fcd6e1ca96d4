/*
 * Describes one product for a sync request, carrying the identificadorExternoProduto,
 * descricaoProduto, modalidadeProduto, valor, status, acao, stock, score, barcode, ncm and anp
 * fields. Each property is skipped by Newtonsoft.Json when null, so only populated fields reach
 * the JSON. No field is required or checked here, so any combination can be sent.
 */
namespace FenteDex.ProgramaFidelidade.PostoAki.Proxy
{
    public class Sincronizar : FenteDex.Library.BaseObjects.EntityProxyBase
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string identificadorExternoProduto { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string descricaoProduto { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string modalidadeProduto { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string codigoEmpresa { get; set; }
        /// <summary>
        /// codigoEmpresa and tokenIntegracao travel inside each product object, not in a separate
        /// header object.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string tokenIntegracao { get; set; }
        /// <summary>
        /// valor, estoqueDisponivel and valorPontuacao are nullable decimals: null drops the field,
        /// while 0 is written as 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal? valor { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string status { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string acao { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal? estoqueDisponivel { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public decimal? valorPontuacao { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string codigoBarras { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ncm { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string anp { get; set; }
    }
}
