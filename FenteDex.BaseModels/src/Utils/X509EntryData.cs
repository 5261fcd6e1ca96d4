/*
 * Proxy holding three strings, a base64 value, a pass key and a person code, all of which start as
 * null.
 */
using FenteDex.Library.BaseObjects;

namespace FenteDex.BaseModels.Utils
{
    public class X509EntryData : EntityProxyBase
    {
        #region Propriedades

        public string Base64Value { get; set; }

        public string PassKey { get; set; }

        public string PersonCode { get; set; }
        #endregion
    }
}
