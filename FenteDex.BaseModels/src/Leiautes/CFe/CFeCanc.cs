using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CFe.Cancelamento
{
    /// <summary>
    /// Cancellation CF-e SAT (model 59). chCanc is the access key of the coupon it cancels. No XML
    /// namespace, like the sale coupon.
    /// </summary>
    [Serializable]
    [XmlRoot("CFeCanc")]
    public class CFeCanc
    {
        /// <summary>
        /// The element is written as infCFe although the property is named Sat, so renaming the
        /// property leaves the XML unchanged.
        /// </summary>
        [XmlElement("infCFe")]
        public CFeCanc_A Sat { get; set; }
    }

    public class CFeCanc_A
    {
        /// <summary>
        /// Id and chCanc are attributes of infCFe, not child elements.
        /// </summary>
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string chCanc { get; set; }

        [XmlElement("ide")]
        public CFeCanc_B Identificacao { get; set; }

        [XmlElement("emit")]
        public CFeCanc_C Emitente { get; set; }

        /// <summary>
        /// CFeCanc_E has no XmlElement names, so CNPJ and CPF are written under their property
        /// names, and a null one is left out.
        /// </summary>
        [XmlElement("dest")]
        public CFeCanc_E Destinatario { get; set; }

        [XmlElement("total")]
        public CFeCanc_W Total { get; set; }

        [XmlElement("infAdic")]
        public CFeCanc_Z InfAdicional { get; set; }
    }

    public class CFeCanc_B
    {
        [XmlElement("cUF")]
        public string UF { get; set; }

        [XmlElement("mod")]
        public string Modelo { get; set; }

        [XmlElement("nserieSAT")]
        public string NumeroSerieSAT { get; set; }

        [XmlElement("nCFe")]
        public string NumeroCFe { get; set; }

        [XmlElement("dEmi")]
        public string DataEmissao { get; set; }

        [XmlElement("hEmi")]
        public string HoraEmissao { get; set; }

        [XmlElement("assinaturaQRCODE")]
        public string AssinaturaQrcode { get; set; }
    }

    /// <summary>
    /// The issuer group (C, with enderEmit C06) is the sale coupon's.
    /// </summary>
    public class CFeCanc_C : Envio.CFe_C
    {
    }

    public class CFeCanc_E
    {
        public string CNPJ { get; set; }
        public string CPF { get; set; }
    }

    public class CFeCanc_W
    {
        public string vCFe { get; set; }
    }

    public class CFeCanc_Z
    {
        /// <summary>
        /// XmlElement on the list writes one obsFisco element per item with no wrapper; a null list
        /// writes nothing.
        /// </summary>
        [XmlElement("obsFisco")]
        public List<CFeCanc_Z02> obsFisco { get; set; }
    }

    public class CFeCanc_Z02
    {
        /// <summary>
        /// xCampo is an attribute of obsFisco, while xTexto is its child element.
        /// </summary>
        [XmlAttribute]
        public string xCampo { get; set; }

        public string xTexto { get; set; }
    }
}
