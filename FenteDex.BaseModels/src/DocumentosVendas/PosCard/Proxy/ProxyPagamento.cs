/*
 * Payment shape holding ids, request and response JSON, amounts, receipt texts and authorization
 * data. Amounts combine into a net value, and Clone gives a shallow copy.
 */
using Newtonsoft.Json;
using System;
using System.Web;

namespace FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy
{
    public class ProxyPagamento : ICloneable
    {
        public int ID { get; set; }

        public int ContaId { get; set; }

        public string OrderID { get; set; }

        public string OrderIDAdq { get; set; }

        public enum_BeltaDex_FormasPgto IdFormaPgto { get; set; }

        public int IdFormaPgtoAdq { get; set; }

        public int IdIntegradora { get; set; }

        public int IdOperadora { get; set; }

        public int IdBanco { get; set; }

        public string JsonReq { get; set; }

        public string JsonResp { get; set; }

        public decimal Valor_AD { get; set; }

        public decimal Valor_Pagar { get; set; }

        /// <summary>
        /// Net amount is Valor_Pagar plus Valor_AD, so 100 with a Valor_AD of -5 gives 95; it is
        /// derived and left out of JSON.
        /// </summary>
        [JsonIgnore]
        public decimal Valor_PagarLiquido
        {
            get
            {
                return Valor_Pagar + Valor_AD;
            }
        }

        public decimal Valor_Recebido { get; set; }

        public decimal PercentualNoTotal { get; set; }

        public string ViaCliente { get; set; }

        public string ViaEstabelecimento { get; set; }

        public string CodigoAutorizacao { get; set; }

        public string NSU { get; set; }

        public string NSUCancelamento { get; set; }

        public string DataHora { get; set; }

        public string TipoCartao { get; set; }

        public string NumeroParcelas { get; set; }

        public string NomeCartaoCompleto { get; set; }

        public string NomeCartao { get; set; }

        public string HistoricoT011 { get; set; }

        public string Adquirinte { get; set; }

        public string MensagemOperacao { get; set; }

        public int RequestCode { get; set; }

        public int ResultCode { get; set; }

        /// <summary>
        /// The = null and = false initializers equal the defaults.
        /// </summary>
        public int? IDCartaoBD { get; set; } = null;

        public bool IsPrintOpen { get; set; } = false;

        public bool IsCancelado { get; set; } = false;

        public bool IsAutorizado { get; set; } = false;

        /// <summary>
        /// Typed as object and excluded from JSON, so these references never round-trip through
        /// serialization.
        /// </summary>
        [JsonIgnore]
        public object OrderCard { get; set; } = null;

        [JsonIgnore]
        public object PaymentCard { get; set; } = null;

        /// <summary>
        /// MemberwiseClone copies fields shallowly: strings are immutable, but OrderCard and
        /// PaymentCard stay shared between the original and the copy.
        /// </summary>
        public object Clone() => MemberwiseClone();
    }
}
