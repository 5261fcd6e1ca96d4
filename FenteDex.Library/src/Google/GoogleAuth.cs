/*
 * Issues and checks Google Authenticator time-based codes. Each user's secret is the login
 * followed by a fixed key, taken as UTF-8 bytes, and setup and validation must build it the same
 * way or codes never match. GenerateKeysTwoFactor returns the QR image URL and manual entry key
 * for enrolment, while TwoFactorAuthenticate either returns true or throws. Every failure is
 * rethrown as a plain Exception carrying the flattened messages.
 */
using Google.Authenticator;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Web.Security;
using FenteDex.Library.Extensions;

namespace FenteDex.Library.Google
{
    public static class GoogleAuth
    {
        private static string googleAuthKey => "GOOGLE_AUTH_KEY_PLACEHOLDER";
        public static GoogleAuthModel GenerateKeysTwoFactor(string login)
        {
            try
            {
                string ChaveAutenticacao;
                ChaveAutenticacao = login + googleAuthKey;
                var tfa = new TwoFactorAuthenticator();
                // The false flag means the secret is plain text rather than Base32, matching the
                // false passed to ValidateTwoFactorPIN.
                var setupInfo = tfa.GenerateSetupCode("ralderen", login, ConvertSecretToBytes(ChaveAutenticacao, false), 300, true);

                return new GoogleAuthModel { Login = login, QrCode = setupInfo.QrCodeSetupImageUrl, SetupCode = setupInfo.ManualEntryKey, Status = true };
            }
            catch (Exception ex) { throw new Exception(ex.FullMessageException()); }
        }

        public static bool TwoFactorAuthenticate(string token, string login)
        {
            try
            {
                HttpCookie cookie;
                TwoFactorAuthenticator tfa = new TwoFactorAuthenticator();
                string ChaveAutenticacao = login + googleAuthKey;

                if (tfa.ValidateTwoFactorPIN(ChaveAutenticacao, token, false))
                {
                    cookie = new HttpCookie("TwoFCookie");
                    string cookieValue = Convert.ToBase64String(MachineKey.Protect(Encoding.UTF8.GetBytes(ChaveAutenticacao)));
                    return true;
                }
                else
                {
                    // A wrong or expired PIN is reported by throwing, not by returning false, and
                    // the catch below rewraps it as well.
                    throw new Exception("O PIN de dois fatores do Google expirou ou está errado.");
                }
            }
            catch (Exception ex) { throw new Exception(ex.FullMessageException()); }
        }

        private static byte[] ConvertSecretToBytes(string secret, bool secretIsBase32) =>
            secretIsBase32 ? Base32Encoding.ToBytes(secret) : Encoding.UTF8.GetBytes(secret);
    }

    public class GoogleAuthModel
    {
        /// <summary>
        /// GenerateKeysTwoFactor does not set Id.
        /// </summary>
        public System.Guid Id { get; set; }
        public string Login { get; set; }
        public string QrCode { get; set; }
        public string SetupCode { get; set; }
        public bool Status { get; set; }
    }
}
