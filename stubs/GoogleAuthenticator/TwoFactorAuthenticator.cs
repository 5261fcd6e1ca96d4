// Stand-in for the GoogleAuthenticator package (Google.Authenticator), which is not served here;
// not the real thing. Only the members FenteDex.Library calls; TOTP goes to Otp.NET, the QR code to QRCoder.
using System;
using System.Text;
using OtpNet;
using QRCoder;

namespace Google.Authenticator
{
    public class SetupCode
    {
        public string Account { get; set; }
        public string ManualEntryKey { get; set; }
        /// <summary>PNG data URL of the otpauth:// URI, empty when no QR code was asked for.</summary>
        public string QrCodeSetupImageUrl { get; set; }
    }

    public class TwoFactorAuthenticator
    {
        /// <summary>Time steps of 30s accepted before and after now (clock drift).</summary>
        private const int Tolerancia = 2;

        public SetupCode GenerateSetupCode(string issuer, string accountTitleNoSpaces, byte[] accountSecretKey, int qrPixelsPerModule, bool generateQrCode = true)
        {
            string chave = Base32Encoding.ToString(accountSecretKey).TrimEnd('=');
            string uri = $"otpauth://totp/{Uri.EscapeDataString(issuer)}:{Uri.EscapeDataString(accountTitleNoSpaces)}?secret={chave}&issuer={Uri.EscapeDataString(issuer)}";

            string imagem = string.Empty;
            if (generateQrCode)
                using (var gen = new QRCodeGenerator())
                using (var data = gen.CreateQrCode(uri, QRCodeGenerator.ECCLevel.Q))
                    imagem = "data:image/png;base64," + Convert.ToBase64String(new PngByteQRCode(data).GetGraphic(qrPixelsPerModule));

            return new SetupCode { Account = accountTitleNoSpaces, ManualEntryKey = chave, QrCodeSetupImageUrl = imagem };
        }

        public bool ValidateTwoFactorPIN(string accountSecretKey, string twoFactorCodeFromClient, bool secretIsBase32 = false)
        {
            byte[] chave = secretIsBase32 ? Base32Encoding.ToBytes(accountSecretKey) : Encoding.UTF8.GetBytes(accountSecretKey);
            return new Totp(chave).VerifyTotp((twoFactorCodeFromClient ?? string.Empty).Trim(), out _, new VerificationWindow(Tolerancia, Tolerancia));
        }
    }

    public static class Base32Encoding
    {
        public static byte[] ToBytes(string input) => OtpNet.Base32Encoding.ToBytes(input);

        public static string ToString(byte[] input) => OtpNet.Base32Encoding.ToString(input);
    }
}
