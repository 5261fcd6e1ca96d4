/*
 * Client record shape: identification, address, contact, credit limit and balance, vehicle and
 * driver details, origin type and loyalty program.
 */
using System.Web;

namespace FenteDex.BaseModels.DocumentosVendas.PosCard.Proxy
{
    public class ProxyClientesCad
    {
        /// <summary>
        /// Base64 text in and out; this class does not encode or decode it.
        /// </summary>
        public string AutenticacaoBase64In { get; set; }

        public string AutenticacaoBase64Out { get; set; }

        public string Codigo { get; set; }

        public string Bairro { get; set; }

        /// <summary>
        /// Nullable, so null stays distinct from an explicit false.
        /// </summary>
        public bool? Bloqueado { get; set; }

        public string CEP { get; set; }

        public string CnpjCpf { get; set; }

        public string Cidade { get; set; }

        public string EMail { get; set; }

        public string Endereco { get; set; }

        public string IE { get; set; }

        public bool IsAssinaturaDigital { get; set; }

        public bool IsPossueBiometria { get; set; }

        /// <summary>
        /// A null Limite or Saldo means no amount was given, which is not the same as zero.
        /// </summary>
        public decimal? Limite { get; set; }

        public string Nome { get; set; }

        public string Telefone { get; set; }

        public decimal? Saldo { get; set; }

        public string UF { get; set; }

        public string Complemento { get; set; }

        public string Numero { get; set; }

        public string NomeFantasia { get; set; }

        public string TipoDFePadrao { get; set; }

        public string Carro { get; set; }

        public string Placa { get; set; }

        /// <summary>
        /// KM values are strings, so callers parse them before any arithmetic.
        /// </summary>
        public string KM { get; set; }

        public string KM_MediaNominal { get; set; }

        public string Motorista { get; set; }

        public enum_TipoEntidade eOrigem { get; set; }

        public enum_ProgramaFidelidade eProgramaFidelidade { get; set; }

        public string codigoFidelidade { get; set; }
    }
}
