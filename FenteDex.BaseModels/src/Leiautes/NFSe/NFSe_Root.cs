/*
 * Defines XmlSerializer shapes for paired Envio and Resposta messages, plus two wrapper classes
 * that can hold any of them. Each message class has an XmlRoot with its own name. Serializing one
 * directly therefore yields that element as the document root, with no namespace set on it.
 * Members are tc-prefixed types from this namespace or plain strings, each written as a child
 * element named after the property unless an attribute says otherwise. NFSe_Root and NFSe_NRoot
 * list the same twenty messages and differ only in namespace handling. Null members are left out
 * of the output, so a wrapper with one message set produces a single child.
 */
using System;
using System.Xml.Serialization;


namespace FenteDex.BaseModels.Leiautes.NFSe
{
    /// <summary>
    /// Wrapper with one property per message type. Its properties carry no XML attributes, so each
    /// child element takes the property's name and the wrapper's namespace. The class has no
    /// XmlRoot, so as a document root it is written as an element named NFSe_Root.
    /// </summary>
    [Serializable()]
    public class NFSe_Root
    {
        public CancelarNfseEnvio CancelarNfseEnvio { get; set; }

        public CancelarNfseResposta CancelarNfseResposta { get; set; }

        public ConsultarLoteRpsEnvio ConsultarLoteRpsEnvio { get; set; }

        public ConsultarLoteRpsResposta ConsultarLoteRpsResposta { get; set; }

        public ConsultarNfseFaixaEnvio ConsultarNfseFaixaEnvio { get; set; }

        public ConsultarNfseFaixaResposta ConsultarNfseFaixaResposta { get; set; }

        public ConsultarNfseRpsEnvio ConsultarNfseRpsEnvio { get; set; }

        public ConsultarNfseRpsResposta ConsultarNfseRpsResposta { get; set; }
        public ConsultarNfseServicoPrestadoEnvio ConsultarNfseServicoPrestadoEnvio { get; set; }
        public ConsultarNfseServicoPrestadoResposta ConsultarNfseServicoPrestadoResposta { get; set; }

        public ConsultarNfseServicoTomadoEnvio ConsultarNfseServicoTomadoEnvio { get; set; }

        public ConsultarNfseServicoTomadoResposta ConsultarNfseServicoTomadoResposta { get; set; }

        public EnviarLoteRpsEnvio EnviarLoteRpsEnvio { get; set; }

        public EnviarLoteRpsResposta EnviarLoteRpsResposta { get; set; }

        public EnviarLoteRpsSincronoEnvio EnviarLoteRpsSincronoEnvio { get; set; }

        public EnviarLoteRpsSincronoResposta EnviarLoteRpsSincronoResposta { get; set; }

        public GerarNfseEnvio GerarNfseEnvio { get; set; }

        public GerarNfseResposta GerarNfseResposta { get; set; }

        public SubstituirNfseEnvio SubstituirNfseEnvio { get; set; }

        public SubstituirNfseResposta SubstituirNfseResposta { get; set; }
    }

    /// <summary>
    /// Same members as NFSe_Root, but every XmlElement here assigns one fixed namespace URI. These
    /// children are therefore matched on read only when they carry that namespace, and an element
    /// with the same local name in no namespace is skipped. Keep the namespace string identical on
    /// all twenty entries.
    /// </summary>
    [Serializable()]
    public class NFSe_NRoot
    {
        [XmlElement("CancelarNfseEnvio", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public CancelarNfseEnvio CancelarNfseEnvio { get; set; }

        [XmlElement("CancelarNfseResposta", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public CancelarNfseResposta CancelarNfseResposta { get; set; }

        [XmlElement("ConsultarLoteRpsEnvio", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public ConsultarLoteRpsEnvio ConsultarLoteRpsEnvio { get; set; }

        [XmlElement("ConsultarLoteRpsResposta", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public ConsultarLoteRpsResposta ConsultarLoteRpsResposta { get; set; }

        [XmlElement("ConsultarNfseFaixaEnvio", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public ConsultarNfseFaixaEnvio ConsultarNfseFaixaEnvio { get; set; }

        [XmlElement("ConsultarNfseFaixaResposta", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public ConsultarNfseFaixaResposta ConsultarNfseFaixaResposta { get; set; }

        [XmlElement("ConsultarNfseRpsEnvio", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public ConsultarNfseRpsEnvio ConsultarNfseRpsEnvio { get; set; }

        [XmlElement("ConsultarNfseRpsResposta", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public ConsultarNfseRpsResposta ConsultarNfseRpsResposta { get; set; }
        [XmlElement("ConsultarNfseServicoPrestadoEnvio", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public ConsultarNfseServicoPrestadoEnvio ConsultarNfseServicoPrestadoEnvio { get; set; }
        [XmlElement("ConsultarNfseServicoPrestadoResposta", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public ConsultarNfseServicoPrestadoResposta ConsultarNfseServicoPrestadoResposta { get; set; }

        [XmlElement("ConsultarNfseServicoTomadoEnvio", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public ConsultarNfseServicoTomadoEnvio ConsultarNfseServicoTomadoEnvio { get; set; }

        [XmlElement("ConsultarNfseServicoTomadoResposta", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public ConsultarNfseServicoTomadoResposta ConsultarNfseServicoTomadoResposta { get; set; }

        [XmlElement("EnviarLoteRpsEnvio", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public EnviarLoteRpsEnvio EnviarLoteRpsEnvio { get; set; }

        [XmlElement("EnviarLoteRpsResposta", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public EnviarLoteRpsResposta EnviarLoteRpsResposta { get; set; }

        [XmlElement("EnviarLoteRpsSincronoEnvio", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public EnviarLoteRpsSincronoEnvio EnviarLoteRpsSincronoEnvio { get; set; }

        [XmlElement("EnviarLoteRpsSincronoResposta", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public EnviarLoteRpsSincronoResposta EnviarLoteRpsSincronoResposta { get; set; }

        [XmlElement("GerarNfseEnvio", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public GerarNfseEnvio GerarNfseEnvio { get; set; }

        [XmlElement("GerarNfseResposta", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public GerarNfseResposta GerarNfseResposta { get; set; }

        [XmlElement("SubstituirNfseEnvio", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public SubstituirNfseEnvio SubstituirNfseEnvio { get; set; }

        [XmlElement("SubstituirNfseResposta", Namespace = "http://www.centi.com.br/files/nfse.xsd")]
        public SubstituirNfseResposta SubstituirNfseResposta { get; set; }
    }
    [Serializable()]
    [XmlRoot("CancelarNfseEnvio")]
    public class CancelarNfseEnvio
    {
        public tcPedidoCancelamento Pedido { get; set; }
    }

    /// <summary>
    /// RetCancelamento and ListaMensagemRetorno are both optional, and whichever is null is
    /// omitted, so a reader has to check both.
    /// </summary>
    [Serializable()]
    [XmlRoot("CancelarNfseResposta")]
    public class CancelarNfseResposta
    {
        public tcRetCancelamento RetCancelamento { get; set; }

        public tcListaMensagemRetorno ListaMensagemRetorno { get; set; }
    }

    /// <summary>
    /// Protocolo is a string, so its text is read and written as it stands, with no numeric parsing
    /// or formatting.
    /// </summary>
    [Serializable()]
    [XmlRoot("ConsultarLoteRpsEnvio")]
    public class ConsultarLoteRpsEnvio
    {
        public tcIdentificacaoPrestador Prestador { get; set; }

        public string Protocolo { get; set; }
    }

    [Serializable()]
    [XmlRoot("ConsultarLoteRpsResposta")]

    public class ConsultarLoteRpsResposta
    {
        /// <summary>
        /// Situacao is a string, so the value passes through as raw text rather than being mapped
        /// to a number or enum.
        /// </summary>
        public string Situacao { get; set; }

        public tcListaNfse ListaNfse { get; set; }

        public tcListaMensagemRetorno ListaMensagemRetorno { get; set; }

        /// <summary>
        /// ListaMensagemRetornoLote is a different type from ListaMensagemRetorno, and both may be
        /// present in the same object.
        /// </summary>
        public tcListaMensagemRetornoLote ListaMensagemRetornoLote { get; set; }
    }

    [Serializable()]
    [XmlRoot("ConsultarNfseFaixaEnvio")]

    public class ConsultarNfseFaixaEnvio
    {
        public tcIdentificacaoPrestador Prestador { get; set; }

        public tcFaixa Faixa { get; set; }

        /// <summary>
        /// Pagina is a string, so no range check happens here; an empty string is still written as
        /// an empty element, while null drops the element.
        /// </summary>
        public string Pagina { get; set; }
    }

    [Serializable()]
    [XmlRoot("ConsultarNfseFaixaResposta")]
    public class ConsultarNfseFaixaResposta
    {
        public tcListaNfse ListaNfse { get; set; }

        public tcListaMensagemRetorno ListaMensagemRetorno { get; set; }
    }

    [Serializable()]
    [XmlRoot("ConsultarNfseRpsEnvio")]
    public class ConsultarNfseRpsEnvio
    {
        public tcIdentificacaoRps IdentificacaoRps { get; set; }

        public tcIdentificacaoPrestador Prestador { get; set; }
    }

    [Serializable()]
    [XmlRoot("ConsultarNfseRpsResposta")]
    public class ConsultarNfseRpsResposta
    {

        /// <summary>
        /// CompNfse groups one Nfse with its NfseCancelamento and NfseSubstituicao lists, as
        /// defined in tcCompNfse.
        /// </summary>
        public tcCompNfse CompNfse { get; set; }
        public tcListaMensagemRetorno ListaMensagemRetorno { get; set; }
    }


    /// <summary>
    /// Every member is optional in this shape, and a null member is simply absent from the XML;
    /// both periods share the tcPeriodo type.
    /// </summary>
    [Serializable()]
    [XmlRoot("ConsultarNfseServicoPrestadoEnvio")]
    public class ConsultarNfseServicoPrestadoEnvio
    {
        public tcIdentificacaoPrestador Prestador { get; set; }

        public string NumeroNfse { get; set; }

        public tcPeriodo PeriodoEmissao { get; set; }

        public tcPeriodo PeriodoCompetencia { get; set; }

        public tcIdentificacaoTomador Tomador { get; set; }

        public tcIdentificacaoIntermediario Intermediario { get; set; }

        public string Pagina { get; set; }
    }

    [Serializable()]
    [XmlRoot("ConsultarNfseServicoPrestadoResposta")]
    public class ConsultarNfseServicoPrestadoResposta
    {
        public tcListaNfse ListaNfse { get; set; }

        public tcListaMensagemRetorno ListaMensagemRetorno { get; set; }
    }

    [Serializable()]
    [XmlRoot("ConsultarNfseServicoTomadoEnvio")]
    public class ConsultarNfseServicoTomadoEnvio
    {
        /// <summary>
        /// Unlike the Prestado variant, this message begins with Consulente and also carries
        /// Prestador, so three identification types sit side by side.
        /// </summary>
        public tcIdentificacaoConsulente Consulente { get; set; }

        public string NumeroNfse { get; set; }

        public tcPeriodo PeriodoEmissao { get; set; }

        public tcPeriodo PeriodoCompetencia { get; set; }

        public tcIdentificacaoPrestador Prestador { get; set; }

        public tcIdentificacaoTomador Tomador { get; set; }

        public tcIdentificacaoIntermediario Intermediario { get; set; }

        public string Pagina { get; set; }
    }

    [Serializable()]
    [XmlRoot("ConsultarNfseServicoTomadoResposta")]
    public class ConsultarNfseServicoTomadoResposta
    {
        public tcListaNfse ListaNfse { get; set; }

        public tcListaMensagemRetorno ListaMensagemRetorno { get; set; }
    }

    /// <summary>
    /// EnviarLoteRpsEnvio and EnviarLoteRpsSincronoEnvio have identical members and differ only in
    /// their root element name.
    /// </summary>
    [Serializable()]
    [XmlRoot("EnviarLoteRpsEnvio")]
    public class EnviarLoteRpsEnvio
    {
        public tcLoteRps LoteRps { get; set; }

        /// <summary>
        /// Signature is a plain string, so the serializer writes it as escaped text content rather
        /// than as the structured Signature type from the SignXml namespace.
        /// </summary>
        public string Signature { get; set; }
    }

    [Serializable()]
    [XmlRoot("EnviarLoteRpsResposta")]

    public class EnviarLoteRpsResposta
    {
        /// <summary>
        /// NumeroLote, DataRecebimento and Protocolo are strings, so dates and numbers pass through
        /// unparsed, in whatever text form the XML carries.
        /// </summary>
        public string NumeroLote { get; set; }
        public string DataRecebimento { get; set; }
        public string Protocolo { get; set; }
        public tcListaMensagemRetorno ListaMensagemRetorno { get; set; }
    }

    [Serializable()]
    [XmlRoot("EnviarLoteRpsSincronoEnvio")]
    public class EnviarLoteRpsSincronoEnvio
    {
        public tcLoteRps LoteRps { get; set; }

        public string Signature { get; set; }
    }

    /// <summary>
    /// Has every member of EnviarLoteRpsResposta plus ListaNfse and ListaMensagemRetornoLote.
    /// </summary>
    [Serializable()]
    [XmlRoot("EnviarLoteRpsSincronoResposta")]

    public class EnviarLoteRpsSincronoResposta
    {
        public string NumeroLote { get; set; }

        public string DataRecebimento { get; set; }

        public string Protocolo { get; set; }

        public tcListaNfse ListaNfse { get; set; }

        public tcListaMensagemRetorno ListaMensagemRetorno { get; set; }

        public tcListaMensagemRetornoLote ListaMensagemRetornoLote { get; set; }
    }

    [Serializable()]
    [XmlRoot("GerarNfseEnvio")]
    public class GerarNfseEnvio
    {
        /// <summary>
        /// Rps is typed as tcDeclaracaoPrestacaoServico, so the element named Rps contains
        /// InfDeclaracaoPrestacaoServico and Signature children.
        /// </summary>
        public tcDeclaracaoPrestacaoServico Rps { get; set; }
    }

    [Serializable()]
    [XmlRoot("GerarNfseResposta")]
    public class GerarNfseResposta
    {
        public tcListaNfse ListaNfse { get; set; }

        public tcListaMensagemRetorno ListaMensagemRetorno { get; set; }
    }

    [Serializable()]
    [XmlRoot("SubstituirNfseEnvio")]
    public class SubstituirNfseEnvio
    {
        /// <summary>
        /// SubstituicaoNfse nests a tcPedidoCancelamento and a tcDeclaracaoPrestacaoServico under
        /// one element that carries an Id attribute.
        /// </summary>
        public NFSe_SubstituicaoNfse SubstituicaoNfse { get; set; }

        public string Signature { get; set; }
    }

    [Serializable()]
    public class NFSe_SubstituicaoNfse
    {
        /// <summary>
        /// Id is written as an attribute of SubstituicaoNfse, not as a child element, and a null
        /// value leaves the attribute out.
        /// </summary>
        [XmlAttribute]
        public string Id { get; set; }
        public tcPedidoCancelamento Pedido { get; set; }

        public tcDeclaracaoPrestacaoServico Rps { get; set; }
    }

    [Serializable()]
    [XmlRoot("SubstituirNfseResposta")]
    public class SubstituirNfseResposta
    {
        public NFSe_RetSubstituicao RetSubstituicao { get; set; }

        public tcListaMensagemRetorno ListaMensagemRetorno { get; set; }
    }

    [Serializable()]
    public class NFSe_RetSubstituicao
    {
        /// <summary>
        /// Both members are tcListaNfse, so NfseSubstituida and NfseSubstituidora share one inner
        /// structure and differ only in element name.
        /// </summary>
        public tcListaNfse NfseSubstituida { get; set; }

        public tcListaNfse NfseSubstituidora { get; set; }
    }
}
