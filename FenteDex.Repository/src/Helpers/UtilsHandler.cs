/*
 * Exports a certificate's public part in DER form and encodes it as Base64 text broken into lines.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace FenteDex.Repository.Helpers
{
    public class UtilsHandler
    {
        public static string ConvertX509ToBase64(X509Certificate2 certificado)
        {
            return Convert.ToBase64String(certificado.Export(X509ContentType.Cert), Base64FormattingOptions.InsertLineBreaks);
        }
    }
}
