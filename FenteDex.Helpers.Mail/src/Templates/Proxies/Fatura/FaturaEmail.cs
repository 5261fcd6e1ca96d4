using System;
using System.Collections.Generic;

namespace FenteDex.Templates.Proxies.Fatura
{
    /// <summary>
    /// Dados do e-mail de fatura (EmailHtmlHelper.TemplateEmailFatura); datas e valores chegam
    /// já formatados pela consulta.
    /// </summary>
    public class FaturaEmail
    {
        /// <summary>
        /// Numeric key, separate from the Guid in EntidadeId; the two cannot stand in for each
        /// other.
        /// </summary>
        public long Id { get; set; }
        public string AssinaturaEmail { get; set; }
        public string DataFatura { get; set; }
        public string DataVencimento { get; set; }
        public string Destinatario { get; set; }
        public string DestinatarioEmail { get; set; }
        public List<FaturaEmailDocumentos> Documentos { get; set; }
        public string EmpresaCnpj { get; set; }
        public string EmpresaIE { get; set; }
        public string EmpresaNome { get; set; }
        public Guid EntidadeId { get; set; }
        public string FaturaNumero { get; set; }
        public string OrigemIds { get; set; }
        public string SoftwareHouse { get; set; }
        /// <summary>
        /// Already formatted text, so it cannot be summed; totals must be worked out before it is
        /// set.
        /// </summary>
        public string ValorFatura { get; set; }
    }

    public class FaturaEmailDocumentos
    {
        public long Id { get; set; }
        public string DataHoraEmissao { get; set; }
        public string Historico { get; set; }
        public string NumeroDoc { get; set; }
        public string Valor { get; set; }
    }
}
