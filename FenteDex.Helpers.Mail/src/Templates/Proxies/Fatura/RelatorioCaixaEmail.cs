using System;
using System.Collections.Generic;

namespace FenteDex.Templates.Proxies.Fatura
{
    /// <summary>
    /// Dados do e-mail do relatório de fechamento de caixa (EmailHtmlHelper.TemplateEmailRelatorioCaixa).
    /// </summary>
    public class RelatorioCaixaEmail
    {
        public string AssinaturaEmail { get; set; }
        public string Destinatario { get; set; }
        public List<RelatorioCaixaEmailDetalhes> Detalhes { get; set; }
        public string EmpresaCnpj { get; set; }
        public string EmpresaIE { get; set; }
        public string EmpresaNome { get; set; }
        public Guid EntidadeId { get; set; }
        public string SoftwareHouse { get; set; }
    }

    public class RelatorioCaixaEmailDetalhes
    {
        public long Id { get; set; }
        public DateTime DataHoraAbertura { get; set; }
        /// <summary>
        /// Null when no closing time is set, so check HasValue before formatting it.
        /// </summary>
        public DateTime? DataHoraFechamento { get; set; }
        /// <summary>
        /// A typed decimal, unlike the string amounts of the other e-mail proxies, so it still
        /// needs formatting for display.
        /// </summary>
        public decimal ValorAbertura { get; set; }
        public decimal ValorFechamento { get; set; }
    }
}
