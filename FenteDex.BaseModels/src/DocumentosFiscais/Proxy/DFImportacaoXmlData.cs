/*
 * Proxy for one imported XML file: its Base64 content, file name, access key, status text and
 * DFInformacao reference.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais.Proxy
{
    /// <summary>
    /// Proxy do DFImportacaoXmlData
    /// </summary>
    public class DFImportacaoXmlData : EntityProxyBase
    {
        #region Propriedades

        /// <summary>
        /// The file content is Base64 text and must be decoded before its bytes can be read.
        /// </summary>
        public string ArquivoBase64 { get; set; }

        public string ChaveAcesso { get; set; }

        public DFInformacao DocumentoFiscal { get; set; }

        public string NomeArquivo { get; set; }

        public string Situacao { get; set; }

        #endregion Propriedades
    }
}
