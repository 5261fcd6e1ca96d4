/*
 * Decodes a byte array as UTF-8 text; a leading byte-order mark is kept as a character rather than
 * removed.
 */
using System.Text;

namespace FenteDex.Library.Extensions
{
    public static class ByteArrayExtensions
    {
        public static string UTF8ToString(this byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetString(characters);
        }
    }
}
