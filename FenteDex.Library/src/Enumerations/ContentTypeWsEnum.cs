using System.ComponentModel;

namespace FenteDex.Library.Enumerations
{
    /// <summary>
    /// A descrição é o Content-Type enviado (também nos nomes repetidos).
    /// </summary>
    public enum ContentTypeWsEnum
    {
        [Description("application/json")] ApplicationJson = 0,
        [Description("application/x-www-form-urlencoded")] XWwwFormUrlencoded,
        [Description("text/plain")] TextPlain,
        [Description("text/html")] TextHml,

        /// <summary>
        /// Aliases share their value, so ToString may return either name; repeating the Description
        /// keeps the lookup the same either way.
        /// </summary>
        [Description("application/json")] JSON = ApplicationJson,
        [Description("application/x-www-form-urlencoded")] UrlEncoded = XWwwFormUrlencoded,
        [Description("application/x-www-form-urlencoded")] PostForm = XWwwFormUrlencoded,
        [Description("text/plain")] Txt = TextPlain
    }
}
