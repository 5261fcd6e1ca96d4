using System.IO;
using System.Text;
using FenteDex.Library.Extensions;

namespace FenteDex.Helpers.DFe.Sat.Utils.Extensions
{
    /// <summary>
    /// Leitura das respostas do SAT, que trazem o XML em base64.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// O texto do XML contido no stream.
        /// </summary>
        public static string ToXml(this Stream input)
        {
            using (var reader = new StreamReader(input, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        public static string ToDecodeBase64(string value) => value.DecodeBase64();
    }
}
