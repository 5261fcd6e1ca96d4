using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Financeiro.Proxy
{
    /// <summary>
    /// Dados para gerar o comprovante de uma venda: o documento financeiro, o nome do comprovante,
    /// a empresa e o endereço do servidor de relatórios usado na emissão.
    /// </summary>
    public class DocumentoInfo : EntityProxyBase
    {
        /// <summary>
        /// ID da venda na fluxo
        /// </summary>
        public long IdVenda { get; set; }

        /// <summary>
        /// Id do documento financeiro
        /// </summary>
        public string DocumentoFinanceiro { get; set; }

        /// <summary>
        /// Nome do documento financeiro no sql server 
        /// </summary>
        public string Comprovante { get; set; }

        /// <summary>
        /// Id da empresa
        /// </summary>
        public string EmpresaId { get; set; }
        /// <summary>
        /// Endereco do server report
        /// </summary>
        public string ReportServerUrl { get; set; }
    }
}
