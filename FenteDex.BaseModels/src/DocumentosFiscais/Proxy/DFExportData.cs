/*
 * Proxy pairing a document id and access key with its XML text for export.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.DocumentosFiscais.Proxy
{
    /// <summary>
    /// Proxy do DFExportData
    /// </summary>
    public class DFExportData : EntityProxyBase
    {
        #region Propriedades

        public long Id { get; set; }

        public string ChaveAcesso { get; set; }

        public string Xml { get; set; }        

        #endregion Propriedades
    }
}
