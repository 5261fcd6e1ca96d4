/*
 * Models an Abastece99 response: Return_Root wraps errmsg, trace_id and a Return_Data payload,
 * which holds ids, discount totals and per-item discounts in Return_OrderItem. When reading JSON,
 * NullValueHandling.Ignore skips explicit nulls, so absent or null fields stay null. Both data and
 * orderItems can therefore be null after parsing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FenteDex.ProgramaFidelidade.Proxy.Abastece99
{
    public class Return_Root : FenteDex.Library.BaseObjects.EntityProxyBase
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string errmsg { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Return_Data data { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string trace_id { get; set; }
    }

    public class Return_Data : FenteDex.Library.BaseObjects.EntityProxyBase
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string uuid { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string orderId { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string requestId { get; set; }
        /// <summary>
        /// The totals are nullable floats, so a missing discount reads as null rather than 0.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? totalDiscountedOrderAmount { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? totalDiscount { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<Return_OrderItem> orderItems { get; set; }
    }

    public class Return_OrderItem : FenteDex.Library.BaseObjects.EntityProxyBase
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string uuid { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string productCode { get; set; }
        /// <summary>
        /// Each item names its product by productCode and has its own nullable discountAmount.
        /// Nothing here ties the items' sum to totalDiscount.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? discountAmount { get; set; }
    }
}
