/*
 * A company's full configuration in one proxy object: fiscal rates and series, certificate data,
 * email server settings, cashier and stock defaults, NFC-e limits, behaviour flags and one
 * Endereco. AmbienteSefaz is computed from AmbienteHomologacaoDFe and has no setter, so the
 * environment changes only by setting that boolean.
 */
using FenteDex.BaseModels.Cadastros;
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Entidades.Proxy
{
    public class EmpresaInfo : EntityProxyBase
    {
        /// <summary>
        /// Id and HoldingId are strings, unlike the Guid ids of other company proxies such as
        /// EmpresaCombo.
        /// </summary>
        public string Id { get; set; }
        public decimal AliquotaCofins { get; set; }
        public decimal AliquotaPis { get; set; }
        public string Alias { get; set; }
        public string AmbienteSefaz
        {
            get
            {
                // True maps to "2" and false to "1", so a default instance, where the flag is
                // false, yields "1".
                return AmbienteHomologacaoDFe ? "2" : "1";
            }            
        }
        public bool AmbienteHomologacaoDFe { get; set; }
        public string AssinaturaEmail { get; set; }
        public string Certificado { get; set; }
        public string CertificadoSenha { get; set; }
        public bool CertificadoValido { get; set; }
        public string Codigo { get; set; }
        public int ContaControleId { get; set; }
        public string CRT { get; set; }
        public string CSCId { get; set; }
        public string CSCNumero { get; set; }
        public string DashBoardUrl { get; set; }
        public string EmailClientId { get; set; }
        public string EmailClientSecret { get; set; }
        public string EmailEndereco { get; set; }
        public string EmailJsonKey { get; set; }
        public string EmailJsonKeyNome { get; set; }
        public string EmailSmtp { get; set; }
        /// <summary>
        /// The port is nullable, so a missing value stays distinct from port 0.
        /// </summary>
        public int? EmailSmtpPorta { get; set; }
        public string EmailSenha { get; set; }
        public int EstadoId { get; set; }
        public string EstoquePadraoEntrada { get; set; }
        public string EstoquePadraoSaida { get; set; }
        public bool FechamentoCaixaCego { get; set; }
        public bool ForcaEmissaoDFe { get; set; }
        public bool Holding { get; set; }
        public string HoldingId { get; set; }
        public bool IgnorarListaNegra { get; set; }
        public decimal LimiteComIdentNfce { get; set; }
        public decimal LimiteSemIdentNfce { get; set; }
        public string Logo { get; set; }
        public bool ManifestacaoAutomatica { get; set; }
        public string Matricula { get; set; }
        public bool NaoValidarCPFCNPJ { get; set; }
        public string Nome { get; set; }
        public string NomeFantasia { get; set; }
        public string OperadorCaixaTesourariaId { get; set; }
        public int RamoAtividadeId { get; set; }
        public bool ContaRestritoAOrigem { get; set; }
        public string SerieNFe { get; set; }
        public string SoftwareHouse { get; set; }
        public string Telefone { get; set; }
        public int TipoServidorEmail { get; set; }
        public bool UtilizaCaixaTesouraria { get; set; }
        /// <summary>
        /// This class only stores the UtilizaEmailHolding flag beside the company's own email
        /// fields; it does not choose between the two.
        /// </summary>
        public bool UtilizaEmailHolding { get; set; }
        public bool ValidarSangrias { get; set; }
        public bool VincularClienteSomenteEmpresaAtiva { get; set; }
        public Endereco Endereco { get; set; }
    }
}
