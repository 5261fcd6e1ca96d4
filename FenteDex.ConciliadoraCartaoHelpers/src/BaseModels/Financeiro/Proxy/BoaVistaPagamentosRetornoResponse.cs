/*
 * Describes the XML shape of a payments reply for XmlSerializer. A RetornoResponse root holds one
 * pagamentos element, which holds repeated pagamento entries, and each entry is read into a
 * BoaVistaPagamentoItem. Every item field is a string, so dates, amounts and rates arrive as raw
 * text and parsing them is left to the caller.
 */
using System;
using System.Collections.Generic;
using FenteDex.Library.BaseObjects;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    [Serializable]
    [XmlRootAttribute("RetornoResponse")]
    public class BoaVistaPagamentosRetornoResponse : EntityProxyBase
    {
        [XmlElement()]
        public BoaVistaPagamentoPagamento pagamentos { get; set; }
    }

    [Serializable]
    public class BoaVistaPagamentoPagamento : EntityProxyBase
    {
        /// <summary>
        /// XmlElement is placed on the list, so each pagamento element sits directly under
        /// pagamentos with no extra wrapper element around the entries.
        /// </summary>
        [XmlElement()]
        public List<BoaVistaPagamentoItem> pagamento { get; set; }
    }

    [Serializable]
    public class BoaVistaPagamentoItem : EntityProxyBase
    {
        /// <summary>
        /// Properties without attributes map to child elements with exactly these names. XML names
        /// are case-sensitive, so renaming a property silently stops it being filled.
        /// </summary>
        public string agencia { get; set; }
        public string autorizacao { get; set; }
        public string banco { get; set; }
        public string bandeira { get; set; }
        public string codigoEstabelecimento { get; set; }
        public string codigoLojaErp { get; set; }
        public string codigoProduto { get; set; }
        public string conta { get; set; }
        public string dataPagamento { get; set; }
        public string dataVenda { get; set; }
        public string horaVenda { get; set; }
        public string modoCaptura { get; set; }
        public string numeroLote { get; set; }
        public string nsu { get; set; }
        public string parcela { get; set; }
        public string plano { get; set; }
        public string produto { get; set; }
        public string rede { get; set; }
        public string status { get; set; }
        public string statusConciliacao { get; set; }
        public string taxaAntecipacao { get; set; }
        public string tid { get; set; }
        public string valorAdministracao { get; set; }
        public string valorAntecipacao { get; set; }
        public string valorBruto { get; set; }
        public string valorLiquido { get; set; }
    }
}
