using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenteDex.BaseModels.Leiautes.NFSe
{
    public class tcListaNfse
    {
        /// <summary>
        /// Each item becomes its own CompNfse element directly under the list, with no wrapper.
        /// </summary>
        [XmlElement("CompNfse")]
        public List<tcCompNfse> CompNfse { get; set; }
    }

    public class tcNfse
    {
        public tcInfNfse InfNfse { get; set; }
    }

    /// <summary>
    /// The issued service invoice (ABRASF 2.x), with its values and the declaration it came from.
    /// </summary>
    public class tcInfNfse
    {
        /// <summary>
        /// Id is an attribute of InfNfse; everything else is a child element.
        /// </summary>
        [XmlAttribute]
        public string Id { get; set; }

        /// <summary>
        /// Properties without attributes use their names as tags, in declaration order.
        /// </summary>
        public string Numero { get; set; }
        public string CodigoVerificacao { get; set; }
        /// <summary>
        /// DataEmissao stays a string, exactly as it appears in the XML.
        /// </summary>
        public string DataEmissao { get; set; }
        public string OutrasInformacoes { get; set; }
        public tcValoresNfse ValoresNfse { get; set; }
        public tcDadosPrestador PrestadorServico { get; set; }
        public tcDeclaracaoPrestacaoServico DeclaracaoPrestacaoServico { get; set; }
    }

    /// <summary>
    /// Values of the invoice; amounts are strings in the XML's decimal format.
    /// </summary>
    public class tcValoresNfse
    {
        public string BaseCalculo { get; set; }
        public string Aliquota { get; set; }
        public string ValorIss { get; set; }
        public string ValorLiquidoNfse { get; set; }
        public string ValorServicos { get; set; }
        public string ValorPis { get; set; }
        public string ValorCofins { get; set; }
        public string ValorInss { get; set; }
        public string ValorIr { get; set; }
        public string ValorCsll { get; set; }
        public string OutrasRetencoes { get; set; }
        public string DescontoIncondicionado { get; set; }
    }

    public class tcInfDeclaracaoPrestacaoServico
    {
        /// <summary>
        /// The declaration's children are written in the order Rps, Servico, Prestador, Tomador.
        /// </summary>
        public tcInfRps Rps { get; set; }
        public tcDadosServico Servico { get; set; }
        public tcIdentificacaoPrestador Prestador { get; set; }
        public tcDadosTomador Tomador { get; set; }
    }

    public class tcInfRps
    {
        public tcIdentificacaoRps IdentificacaoRps { get; set; }
    }

    public class tcIdentificacaoRps
    {
        public string Numero { get; set; }
    }

    public class tcValoresDeclaracaoServico
    {
        public string ValorServicos { get; set; }
        public string ValorDeducoes { get; set; }
        public string ValorPis { get; set; }
        public string ValorCofins { get; set; }
        public string ValorInss { get; set; }
        public string ValorIr { get; set; }
        public string ValorCsll { get; set; }
    }

    /// <summary>
    /// Prestador and Tomador identification share the same shape but are separate types.
    /// </summary>
    public class tcIdentificacaoPrestador
    {
        public tcCpfCnpj CpfCnpj { get; set; }
        public string InscricaoMunicipal { get; set; }
    }

    public class tcIdentificacaoTomador
    {
        public tcCpfCnpj CpfCnpj { get; set; }
        public string InscricaoMunicipal { get; set; }
    }

    public class tcIdentificacaoIntermediario
    {
    }

    public class tcListaMensagemRetorno
    {
    }

    public class tcListaMensagemRetornoLote
    {
    }

    public class tcPeriodo
    {
    }

    public class tcPedidoCancelamento
    {
    }

    public class tcRetCancelamento
    {
    }

    public class tcLoteRps
    {
    }

    public class tcSubstituicaoNfse
    {
    }
}
