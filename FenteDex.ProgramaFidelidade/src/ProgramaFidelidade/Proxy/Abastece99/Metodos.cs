/*
 * Defines the request bodies for the Abastece99 API: a connection check by gasStationID, order
 * cancellation, post-sale with payment methods, discountCode validation with order items, and
 * product sync with a product list. All properties use NullValueHandling.Ignore, but that only
 * affects nullable members. The long, float and bool members are never null and so are always
 * written; for example, an unset orderTime goes out as 0 and an unset fuel as false. Amounts and
 * quantities here are float, unlike the decimal used by the PostoAki and ClubPetro proxies.
 */
using System.Collections.Generic;

namespace FenteDex.ProgramaFidelidade.Proxy.Abastece99
{
    public class CheckConnection : FenteDex.Library.BaseObjects.EntityProxyBase
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string gasStationID { get; set; }
    }


    /// <summary>
    /// CancelarVenda and PosVenda share requestId, orderId, receipt and orderTime; PosVenda adds
    /// only the paymentMethod list.
    /// </summary>
    public class CancelarVenda : FenteDex.Library.BaseObjects.EntityProxyBase
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string requestId { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string orderId { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string receipt { get; set; }
        /// <summary>
        /// orderTime is a long with no unit stated here, and it is sent as 0 when not set.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long orderTime { get; set; }
    }

    public class PosVenda : FenteDex.Library.BaseObjects.EntityProxyBase
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string requestId { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string orderId { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string receipt { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long orderTime { get; set; }
        /// <summary>
        /// A null paymentMethod list is left out, while an empty list is written as an empty array.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public List<PosVenda_Payment> paymentMethod { get; set; }
    }

    public class PosVenda_Payment : FenteDex.Library.BaseObjects.EntityProxyBase
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string type { get; set; }
        /// <summary>
        /// amount is a non-nullable float, so it is always serialized. A value such as 12.3 is held
        /// as the nearest binary fraction, not exactly.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public float amount { get; set; }
    }


    /// <summary>
    /// The order total is sent separately from the item list. Nothing here checks that
    /// totalOrderAmount equals the sum of the items' totalAmount.
    /// </summary>
    public class Validacao : FenteDex.Library.BaseObjects.EntityProxyBase
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string requestId { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string gasStationID { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string attendantName { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string discountCode { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public float totalOrderAmount { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long orderTime { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public List<Validacao_OrderItem> orderItemList { get; set; }
        /// <summary>
        /// gasStationOrderId is a separate field from the orderId carried by CancelarVenda and
        /// PosVenda.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string gasStationOrderId { get; set; }
    }

    public class Validacao_OrderItem : FenteDex.Library.BaseObjects.EntityProxyBase
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string productCode { get; set; }
        /// <summary>
        /// Item amounts are nullable floats, so each can be left out on its own. totalAmount is not
        /// derived from quantity times unitPrice here.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public float? totalAmount { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public float? quantity { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public float? unitPrice { get; set; }
    }


    /// <summary>
    /// Like Validacao, Sincronizar carries both requestId and gasStationID. timestamp is a long and
    /// is always written, as 0 when unset.
    /// </summary>
    public class Sincronizar : FenteDex.Library.BaseObjects.EntityProxyBase
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string requestId { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string gasStationID { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public List<Sincronizar_Produtos> products { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public long timestamp { get; set; }
    }

    /// <summary>
    /// Each entry is one product in the products list. productCode is a string, so codes are sent
    /// exactly as set.
    /// </summary>
    public class Sincronizar_Produtos : FenteDex.Library.BaseObjects.EntityProxyBase
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string productCode { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string productDescription { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string productType { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string status { get; set; }
        /// <summary>
        /// price is a nullable float and can be omitted, but fuel is a plain bool and is always
        /// sent, defaulting to false.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public float? price { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool fuel { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ncm { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string anp { get; set; }
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string barcode { get; set; }
    }
}
