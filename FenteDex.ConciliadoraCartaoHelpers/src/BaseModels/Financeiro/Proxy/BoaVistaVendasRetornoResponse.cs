/*
 * Describes the XML shape of a sales reply for XmlSerializer: a RetornoResponse root with one
 * vendas element holding repeated venda entries, each read into a BoaVistaVendaItem. The payments
 * reply uses the same root name, so the caller must pick the right type, and only the child
 * element name tells the two apart.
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
    public class BoaVistaVendasRetornoResponse : EntityProxyBase
    {
        [XmlElement()]
        public BoaVistaVendaVenda vendas { get; set; }
    }

    [Serializable]
    public class BoaVistaVendaVenda : EntityProxyBase
    {
        /// <summary>
        /// XmlElement is placed on the list, so each venda element sits straight under vendas with
        /// no wrapper element around the list.
        /// </summary>
        [XmlElement()]
        public List<BoaVistaVendaItem> venda { get; set; }
    }

    [Serializable]
    public class BoaVistaVendaItem : EntityProxyBase
    {
        /// <summary>
        /// All fields are strings that hold the reply's text as is. The field set differs from the
        /// payments item, for example dataCredito and numeroCartao here against dataPagamento and
        /// parcela there.
        /// </summary>
        public string agencia { get; set; }
        public string autorizacao { get; set; }
        public string banco { get; set; }
        public string bandeira { get; set; }
        public string codigoEstabelecimento { get; set; }
        public string codigoLojaErp { get; set; }
        public string codigoProduto { get; set; }
        public string conta { get; set; }
        public string dataCredito { get; set; }
        public string dataVenda { get; set; }
        public string horaVenda { get; set; }
        public string maquinaLoja { get; set; }
        public string modoCaptura { get; set; }
        public string numeroLote { get; set; }
        public string nsu { get; set; }
        public string numeroCartao { get; set; }
        public string plano { get; set; }
        public string produto { get; set; }
        public string rede { get; set; }
        public string statusConciliacao { get; set; }
        public string taxaAdministracao { get; set; }
        public string tid { get; set; }
        public string valorLiquidoVenda { get; set; }
        public string valorTaxaAdministracao { get; set; }
        public string valorVenda { get; set; }
    }
}
