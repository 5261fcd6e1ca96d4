/*
 * Builds TOTP enrollment data for a login and checks codes against it without keeping any state.
 * Both methods derive the shared secret the same way: the login joined to a fixed key, taken as
 * UTF-8 bytes and written in Base32. GenerateKeysTwoFactor returns an otpauth URI and the same
 * Base32 text as a manual setup code. TwoFactorAuthenticate rebuilds that secret to check a
 * six-digit token.
 */
using OtpNet;
using System;
using System.Text;

namespace FenteDex.Library.Otp
{
    public class OtpAuthModel
    {
        public string Login { get; set; }
        public string QrCode { get; set; }
        public string SetupCode { get; set; }
        public bool Status { get; set; }
    }

    public static class OtpAuth
    {
        // Constants
        private const int TokenPeriodSeconds = 30;

        // otp auth key
        private static string otpAuthKey => "<OTP_AUTH_KEY>";

        private static string issuerName => "tpplus";


        // Two-Factor Authentication Setup

        public static OtpAuthModel GenerateKeysTwoFactor(string login)
        {
            try
            {

                // This derivation must match the one in TwoFactorAuthenticate exactly, or codes
                // from enrolled authenticators stop verifying.
                string key = login + otpAuthKey;

                // Generate the secret key in Base32

                string base32Secret = Base32Encoding.ToString(Encoding.UTF8.GetBytes(key));


                string encodedLogin = Uri.EscapeDataString(login);
                string encodedIssuer = Uri.EscapeDataString(issuerName);


                // The period here must equal the Totp step used in verification, or the app and
                // the check count time windows differently.
                string qrCodeUrl = $"otpauth://totp/{encodedIssuer}:{encodedLogin}" +
                                   $"?secret={base32Secret}&issuer={encodedIssuer}" +
                                   $"&period={TokenPeriodSeconds}";

                // Return the auth model with QR code and setup key
                return new OtpAuthModel
                {
                    Login = login,
                    QrCode = qrCodeUrl,
                    SetupCode = base32Secret,
                    Status = true
                };
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao gerar chaves de 2FA: " + ex.Message);
            }
        }

        // Two-Factor Authentication Verification

        public static bool TwoFactorAuthenticate(string token, string login)
        {
            try
            {

                string key = login + otpAuthKey;

                // Convert the key to Base32
                string base32Secret = Base32Encoding.ToString(Encoding.UTF8.GetBytes(key));

                // Validate the token
                var totp = new Totp(Base32Encoding.ToBytes(base32Secret), step: TokenPeriodSeconds, mode: OtpHashMode.Sha1, totpSize: 6);
                // One step back and one step forward accept codes from the previous, current or
                // next 30-second period, which covers small clock drift.
                var window = new VerificationWindow(1, 1);


                // Verify the TOTP token
                if (totp.VerifyTotp(token, out _, window))
                {
                    return true;
                }
                else
                {
                    // A wrong or expired code throws instead of returning false, and the catch
                    // below rewraps it, so this method never returns false.
                    throw new Exception("O PIN de dois fatores expirou ou está errado.");
                }
            }
            catch (Exception ex) { throw new Exception("Erro na autenticação de 2FA: " + ex.Message); }
        }

    }
}
