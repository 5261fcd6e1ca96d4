/*
 * Stateless helpers that build QR-code values: a lowercase hex dump of a string's encoded bytes,
 * an uppercase hex SHA-1 digest of its ASCII bytes, and a Base64 RSA signature over the SHA-1 hash
 * of its UTF-8 bytes, made with a certificate's private key. Callers combine them, for example by
 * hashing a joined parameter string plus a code.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using FenteDex.Library.Exceptions;

namespace FenteDex.Helpers.DFe
{
    public class QrCodeHelper
    {
        /// <summary>
        /// Converte uma string em binaria, em seguida em hexadecimal
        /// </summary>
        /// <param name="input"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string ConvertStringToHex(string input, Encoding encoding)
        {
            byte[] bytes = encoding.GetBytes(input);
            // Each byte gives exactly two hex digits, so the length is known in advance; for
            // example UTF-8 "Ab" gives bytes 0x41 0x62 and returns "4162".
            StringBuilder stringBuilder = new StringBuilder(bytes.Length * 2);

            foreach (byte b in bytes)
            {
                stringBuilder.Append(string.Format("{0:x2}", b));
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Gera um hash SHA1 (caixa alta)
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string Sha1Hash(string input)
        {
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();

            // ASCII encoding turns any character outside its range into '?' before hashing.
            var stringBytes = System.Text.Encoding.ASCII.GetBytes(input);

            var hash = sha1.ComputeHash(stringBytes);

            StringBuilder stringBuilder = new StringBuilder();
            foreach (byte b in hash)
            {
                // X2 already gives uppercase digits, so the 20-byte digest becomes a 40-character
                // string.
                stringBuilder.Append(b.ToString("X2"));
            }

            return stringBuilder.ToString().ToUpper();
        }

        /// <summary>
        /// Assinar conteudo
        /// </summary>
        /// <param name="content"></param>
        /// <param name="certificate"></param>
        /// <returns></returns>
        public static string SignStr(string content, X509Certificate2 certificate)
        {
            // A null certificate is reported before the try block, so it is not wrapped by the
            // generic error below.
            if (certificate == null)
                throw new InvalidOperationException("Certificado digital inválido! Entre em contato com o SUPORTE!");

            try
            {
                RSACryptoServiceProvider crypt = new RSACryptoServiceProvider(new CspParameters(24))
                {
                    PersistKeyInCsp = false
                };

                crypt.FromXmlString(certificate.PrivateKey.ToXmlString(includePrivateParameters: true));

                var hash = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(content));

                // The OID passed to SignHash names SHA-1, which matches the hash computed above.
                return Convert.ToBase64String(crypt.SignHash(hash, CryptoConfig.MapNameToOID("SHA1")));
            }
            catch (Exception e)
            {
                // Any failure, such as a certificate whose PrivateKey is null, is rethrown as a
                // plain Exception that keeps only the original message.
                throw new Exception("Erro: Ao assinar o documento - " + e.Message);
            }
        }
    }
}
