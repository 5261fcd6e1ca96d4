/*
 * Validation attribute that accepts a string only if an ISO-8859-1 encode and decode round trip
 * leaves it unchanged. Non-strings, null, empty and whitespace-only values always pass.
 */
using System.ComponentModel.DataAnnotations;
using System.Text;

namespace FenteDex.Library.Pay.Attributes
{
    public sealed class RequireIso8859Attribute : ValidationAttribute
    {
        private const string Iso8859EncodingName = "ISO-8859-1";

        public override bool IsValid(object value)
        {
            if (value is string str && !string.IsNullOrWhiteSpace(str))
            {
                // Characters outside Latin-1 are replaced when encoded, so the decoded text
                // differs from the input and the ordinal comparison fails.
                var strRaw = Encoding.GetEncoding(Iso8859EncodingName).GetBytes(str);
                var strValidated = Encoding.GetEncoding(Iso8859EncodingName).GetString(strRaw);
                return string.Equals(str, strValidated);
            }

            return true;
        }
    }
}
