using System.Collections.Generic;

namespace FenteDex.Templates.Proxies.DFE
{
    /// <summary>
    /// Dados do e-mail de documentos fiscais (EmailHtmlHelper.TemplateEmailDFe).
    /// TipoMovimento "S" para emitidos; os demais valores, recebidos.
    /// </summary>
    public class DFeEmail
    {
        public string AssinaturaEmail { get; set; }
        public string Destinatario { get; set; }
        public List<DFeEmailDocumentos> Documentos { get; set; }
        public string EmpresaCnpj { get; set; }
        public string EmpresaIE { get; set; }
        public string EmpresaNome { get; set; }
        public string SoftwareHouse { get; set; }
        public string TipoMovimento { get; set; }
    }

    public class DFeEmailDocumentos
    {
        /// <summary>
        /// Plain text rather than DateTime, so the value must already be formatted when it is set.
        /// </summary>
        public string DataHoraEmissao { get; set; }
        /// <summary>
        /// Holds either a CPF (11 digits) or a CNPJ (14 digits), so code must not assume a fixed
        /// length.
        /// </summary>
        public string DestinararioCpfCnpj { get; set; }
        public string DestinatarioNome { get; set; }
        public string NumeroDFe { get; set; }
        public string Valor { get; set; }
    }
}
