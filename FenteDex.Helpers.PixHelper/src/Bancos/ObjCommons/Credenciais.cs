using System;
using System.Globalization;
using System.Text;
using FenteDex.Library.Pay.Attributes;
using FenteDex.Library.Pay.Enumerators;

namespace FenteDex.Helpers.PixHelper.Bancos.ObjCommons
{
    [Wallet(ServicesEnum.Default, verb = Library.Enumerations.VerbsEnum.POST)]
    public class Credenciais
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public string expires_in { get; set; }
        public string refresh_token { get; set; }
        public string scope { get; set; }
        public string active { get; set; }

        // Stamped in local time when the object is created (on deserialization), so Expiration
        // counts from that moment.
        public DateTime data_token { get; } = DateTime.Now;

        public static string Base64Encode(string plainText)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }

        public DateTime Expiration()
        {
            // Missing or empty expires_in counts as zero, so expiry equals the creation time. A
            // non-numeric value throws. For "3600", expiry is the creation time plus one hour.
            return data_token.AddSeconds(int.Parse(string.IsNullOrEmpty(this.expires_in) ? "0" : this.expires_in));
        }

        public static DateTime GetDateTimeMoreCultures(string strDateTime)
        {
            try
            {
                return Convert.ToDateTime(strDateTime);
            }
            catch (FormatException)
            {
                try
                {
                    // Reached only when the current culture fails to parse. Any failure here ends
                    // in the exception below.
                    return DateTime.Parse(strDateTime, new CultureInfo("en-US", true));
                }
                catch
                {
                }

                throw new System.InvalidOperationException("Formatação do servidor da WEBAPI encontra-se com o formato de DATA/HORA fora do padrão Brasileiro.");
            }
        }
    }
}
