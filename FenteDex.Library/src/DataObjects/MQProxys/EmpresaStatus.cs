using System;

namespace FenteDex.Library.DataObjects.MQProxys
{
    /// <summary>
    /// Situação fiscal da empresa: certificado e documentos pendentes por modelo.
    /// </summary>
    public class EmpresaStatus
    {
        public string Id { get; set; }
        public string Codigo { get; set; }
        public string CRT { get; set; }
        public bool DFeEmHomologacao { get; set; }
        /// <summary>
        /// Nullable, so a missing date stays null instead of reading as DateTime.MinValue.
        /// </summary>
        public DateTime? Cetificado_ExpiraEm { get; set; }
        public DateTime? DFeDataHora { get; set; }
        public string ProvedorEmail { get; set; }
        /// <summary>
        /// Counters per document model, each split into contingência, falha and pendência; all
        /// start at zero.
        /// </summary>
        public int CTeCountContingencia { get; set; }
        public int CTeCountFalha { get; set; }
        public int CTeCountPendencia { get; set; }
        public int MDFeCountContingencia { get; set; }
        public int MDFeCountFalha { get; set; }
        public int MDFeCountPendencia { get; set; }
        public int NFeCountContingencia { get; set; }
        public int NFeCountFalha { get; set; }
        public int NFeCountPendencia { get; set; }
        public int NFCeCountContingencia { get; set; }
        public int NFCeCountFalha { get; set; }
        public int NFCeCountPendencia { get; set; }
    }

    /// <summary>
    /// Dados da empresa enviados ao servidor de atualizações.
    /// </summary>
    public class DataInfo
    {
        public string Build { get; set; }
        public string CRT { get; set; }
        /// <summary>
        /// Nullable, like the matching dates in EmpresaStatus.
        /// </summary>
        public DateTime? Certificado_DataExpiracao { get; set; }
        public string CpfCnpj { get; set; }
        public DateTime? DFe_DataHora { get; set; }
        /// <summary>
        /// A single total, unlike the per-model counters of EmpresaStatus.
        /// </summary>
        public int DFe_QtdePendencias { get; set; }
        public string ProvedorEmail { get; set; }
    }
}
