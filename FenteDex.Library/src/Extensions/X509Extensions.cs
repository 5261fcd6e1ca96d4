using System;
using System.Security.Cryptography.X509Certificates;

namespace FenteDex.Library.Extensions
{
    public static class X509Extensions
    {
        /// <summary>
        /// Certificado A1 (PFX em base64) aberto com a senha.
        /// </summary>
        public static X509Certificate2 ToX509Certificate2(this string base64, string senha) =>
            new X509Certificate2(base64.ToByteArrayFromBase64(), senha,
                X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable);

        /// <summary>
        /// Data de validade do certificado A1 em base64. Com <paramref name="cpfCnpj"/>, o
        /// certificado tem de ser desse CPF/CNPJ.
        /// </summary>
        public static DateTime ValidateFromBase64String(this string base64, string cpfCnpj, string senha)
        {
            using (var cert = base64.ToX509Certificate2(senha))
            {
                if (!string.IsNullOrEmpty(cpfCnpj) && !cert.Subject.Contains(cpfCnpj.ToOnlyNumbers()))
                    throw new InvalidOperationException("O certificado não pertence ao CPF/CNPJ " + cpfCnpj.ToCNPJorCPF() + ".");
                return cert.NotAfter;
            }
        }
    }
}
