/*
 * Holds a tcValoresDeclaracaoServico under Valores and twelve other members, all strings, so
 * values such as IssRetido and ExigibilidadeISS pass through as raw text with no parsing or range
 * check.
 */
using System;

namespace FenteDex.BaseModels.Leiautes.NFSe
{
    /// <summary>
    /// Serializable serves runtime serialization; XmlSerializer does not need it.
    /// </summary>
    [Serializable()]
    public class tcDadosServico
    {
        public tcValoresDeclaracaoServico Valores { get; set; }

        public string IssRetido { get; set; }

        public string ResponsavelRetencao { get; set; }

        public string ItemListaServico { get; set; }

        public string CodigoCnae { get; set; }

        public string CodigoTributacaoMunicipio { get; set; }

        public string CodigoNBS { get; set; }

        public string Discriminacao { get; set; }

        public string CodigoMunicipio { get; set; }

        public string CodigoPais { get; set; }

        public string ExigibilidadeISS { get; set; }

        public string MunicipioIncidencia { get; set; }

        public string NumeroProcesso { get; set; }
    }
}
