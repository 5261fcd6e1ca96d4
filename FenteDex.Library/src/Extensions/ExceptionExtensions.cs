/*
 * Flattens an exception chain into text and prefixes it with a numeric code from Error chosen by
 * the exception's type.
 */
using System;
using System.Text;
using FenteDex.Library.Exceptions;

namespace FenteDex.Library.Extensions
{
    public static class ExceptionExtensions
    {
        public static string FullMessageException(this Exception ex)
        {
            var _str = new StringBuilder();
            _str.Append(ex.Message + Environment.NewLine);
            // Walks InnerException to the end, putting each message on its own line, outermost
            // first.
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
                _str.Append(ex.Message + Environment.NewLine);
            }
            return _str.ToString();
        }

        public static string FullMessageWs_CreatePadronize(this Exception value)
        {
            // Types are compared exactly, so a subclass of these exceptions falls through to the
            // last, default code. The output is the code, a hyphen, then the flattened messages.
            if (value.GetType() == typeof(InvalidProgramException))
                return string.Format("{0}-{1}", (int)Error.SI_INVALID_ARGUMENT, value.FullMessageException());
            if (value.GetType() == typeof(InvalidOperationException))
                return string.Format("{0}-{1}", (int)Error.SI_NON_COMPLIANCE, value.FullMessageException());
            if (value.GetType() == typeof(InvalidCastException))
                return string.Format("{0}-{1}", (int)Error.SI_INVALID_HASH_PARAMETER, value.FullMessageException());
            if (value.GetType() == typeof(CommunicateSrvException))
                return string.Format("{0}-{1}", (int)Error.SI_ROOT_PATH_NOT_FOUND, value.FullMessageException());
            return string.Format("{0}-{1}", (int)Error.SI_SERVICE_NOT_FOUND, value.FullMessageException());
        }
    }
}
