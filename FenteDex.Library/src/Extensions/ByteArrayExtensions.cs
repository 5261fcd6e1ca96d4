using System.Text;

namespace FenteDex.Library.Extensions
{
    public static class ByteArrayExtensions
    {
        public static string UTF8ToString(this byte[] characters)
        {
            UTF8Encoding utF8Encoding = new UTF8Encoding();
            return utF8Encoding.GetString(characters);
        }
    }
}
