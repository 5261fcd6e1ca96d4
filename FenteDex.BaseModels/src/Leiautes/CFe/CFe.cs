using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.CFe.Envio
{
    /// <summary>
    /// CF-e SAT (model 59) as returned by the SAT device. The layout has no XML namespace; each
    /// class is named after its group in the layout (A infCFe, B ide, C emit, E dest, G entrega,
    /// H det, I prod, M imposto, N ICMS, W total, WA pgto, Z infAdic).
    /// </summary>
    [Serializable]
    [XmlRoot("CFe")]
    public class CFe
    {
        /// <summary>
        /// Property names differ from element names, so the XmlElement names are what must match
        /// the XML.
        /// </summary>
        [XmlElement("infCFe")]
        public CFe_A Sat { get; set; }
    }

    public class CFe_A
    {
        /// <summary>
        /// Id is read from an attribute on infCFe, not from a child element.
        /// </summary>
        [XmlAttribute]
        public string Id { get; set; }

        [XmlElement("ide")]
        public CFe_B Identificacao { get; set; }

        [XmlElement("emit")]
        public CFe_C Emitente { get; set; }

        [XmlElement("dest")]
        public CFe_E Destinatario { get; set; }

        [XmlElement("entrega")]
        public CFe_G Entrega { get; set; }

        /// <summary>
        /// XmlElement on a List maps each repeated det element directly, with no wrapper element
        /// around them.
        /// </summary>
        [XmlElement("det")]
        public List<CFe_H> Produtos { get; set; }

        [XmlElement("total")]
        public CFe_W Total { get; set; }

        [XmlElement("pgto")]
        public CFe_WA Pagto { get; set; }

        [XmlElement("infAdic")]
        public CFe_Z InfAdicional { get; set; }
    }

    public class CFe_B
    {
        [XmlElement("cUF")]
        public string UF { get; set; }

        [XmlElement("mod")]
        public string Modelo { get; set; }

        [XmlElement("nserieSAT")]
        public string NumeroSerieSAT { get; set; }

        [XmlElement("nCFe")]
        public string NumeroCFe { get; set; }

        /// <summary>
        /// Date and time stay strings, so no parsing or culture conversion happens during
        /// deserialization.
        /// </summary>
        [XmlElement("dEmi")]
        public string DataEmissao { get; set; }

        [XmlElement("hEmi")]
        public string HoraEmissao { get; set; }

        [XmlElement("tpAmb")]
        public string TpAmb { get; set; }

        [XmlElement("assinaturaQRCODE")]
        public string AssinaturaQrcode { get; set; }
    }

    public class CFe_C
    {
        /// <summary>
        /// Without XmlElement the property name is the element name, so CNPJ, IE and IM must keep
        /// this exact spelling.
        /// </summary>
        public string CNPJ { get; set; }

        [XmlElement("xNome")]
        public string XNome { get; set; }

        [XmlElement("xFant")]
        public string XFant { get; set; }

        [XmlElement("enderEmit")]
        public CFe_C06 EnderEmit { get; set; }

        public string IE { get; set; }

        public string IM { get; set; }
    }

    public class CFe_C06
    {
        [XmlElement("xLgr")]
        public string Logradouro { get; set; }

        [XmlElement("nro")]
        public string Numero { get; set; }

        [XmlElement("xCpl")]
        public string Complemento { get; set; }

        [XmlElement("xBairro")]
        public string Bairro { get; set; }

        [XmlElement("xMun")]
        public string Municipio { get; set; }

        public string CEP { get; set; }
    }

    public class CFe_E
    {
        public string CNPJ { get; set; }

        public string CPF { get; set; }

        [XmlElement("xNome")]
        public string Nome { get; set; }
    }

    public class CFe_G
    {
        [XmlElement("xLgr")]
        public string XLgr { get; set; }

        [XmlElement("nro")]
        public string Nro { get; set; }

        [XmlElement("xCpl")]
        public string XCpl { get; set; }

        [XmlElement("xBairro")]
        public string XBairro { get; set; }

        [XmlElement("xMun")]
        public string XMun { get; set; }

        public string UF { get; set; }
    }

    public class CFe_H
    {
        /// <summary>
        /// nItem is read from the det attribute and kept as a string.
        /// </summary>
        [XmlAttribute]
        public string nItem { get; set; }

        [XmlElement("prod")]
        public CFe_I Produto { get; set; }

        [XmlElement("imposto")]
        public CFe_M Imposto { get; set; }

        [XmlElement("infAdProd")]
        public CFe_V InformacoesAdicionais { get; set; }
    }

    public class CFe_I
    {
        /// <summary>
        /// None of these properties is renamed, so each name is the element name. Renaming one
        /// changes which XML element it reads.
        /// </summary>
        public string cProd { get; set; }
        public string xProd { get; set; }
        public string NCM { get; set; }
        public string CEST { get; set; }
        public string CFOP { get; set; }
        public string uCom { get; set; }
        /// <summary>
        /// Quantities and values stay strings, so decimal separators are read untouched and must be
        /// converted by the caller.
        /// </summary>
        public string qCom { get; set; }
        public string vUnCom { get; set; }
        public string vProd { get; set; }
        public string vDesc { get; set; }
        public string vOutro { get; set; }
    }

    /// <summary>
    /// infAdProd: the element's text is the product's additional information.
    /// </summary>
    public class CFe_V
    {
        [XmlText]
        public string InformacoesAdicionaisdoProduto { get; set; }
    }

    public class CFe_M
    {
        [XmlElement("vItem12741")]
        public string ValorTributos { get; set; }

        public CFe_N ICMS { get; set; }
    }

    /// <summary>
    /// ICMS of an item; one group is set.
    /// </summary>
    public class CFe_N
    {
        /// <summary>
        /// Groups absent from the XML stay null, so test each one before use.
        /// </summary>
        public CFe_ICMS ICMS00 { get; set; }
        public CFe_ICMS ICMS40 { get; set; }
        public CFe_ICMS ICMSSN102 { get; set; }
        public CFe_ICMS ICMSSN900 { get; set; }
    }

    public class CFe_ICMS
    {
        /// <summary>
        /// XML names are case-sensitive, so the upper-case Orig here must match the document
        /// exactly.
        /// </summary>
        [XmlElement("Orig")]
        public string Origem { get; set; }

        public string CST { get; set; }
        public string CSOSN { get; set; }
        public string pICMS { get; set; }
        public string vICMS { get; set; }
    }

    public class CFe_W
    {
        public CFe_W02 ICMSTot { get; set; }
        public string vCFe { get; set; }
        public CFe_W17 ISSQNtot { get; set; }
    }

    public class CFe_W02
    {
        public string vICMS { get; set; }
        public string vProd { get; set; }
        public string vDesc { get; set; }
        public string vPIS { get; set; }
        public string vCOFINS { get; set; }
        public string vOutro { get; set; }
    }

    public class CFe_W17
    {
        public string vBC { get; set; }
        public string vISS { get; set; }
    }

    public class CFe_WA
    {
        /// <summary>
        /// Each MP element becomes one list item, and there is no wrapper element.
        /// </summary>
        [XmlElement("MP")]
        public List<CFe_WA02> MP { get; set; }

        public string vTroco { get; set; }
    }

    /// <summary>
    /// One means of payment: method code, amount and card administrator code.
    /// </summary>
    public class CFe_WA02
    {
        /// <summary>
        /// Without attributes, these names must equal the element names exactly.
        /// </summary>
        public string cMP { get; set; }
        public string vMP { get; set; }
        public string cAdmC { get; set; }
    }

    public class CFe_Z
    {
        public string infCpl { get; set; }
    }
}
