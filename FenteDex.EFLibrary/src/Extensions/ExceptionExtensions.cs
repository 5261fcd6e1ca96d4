#if NETFRAMEWORK
using System.Data.Entity.Validation;
using System.Linq;

namespace FenteDex.EFLibrary.Extensions
{
    public static class ExceptionExtensions
    {
        public static string EntityValidationErrors(this DbEntityValidationException ex)
        {
            var errorMessages = ex.EntityValidationErrors
                .SelectMany(x => x.ValidationErrors)
                .Select(x => x.ErrorMessage);

            // Returns an empty string when the exception carries no messages; messages are joined
            // with a newline.
            if (errorMessages.Any())
                return string.Join("\n", errorMessages);

            return string.Empty;
        }
    }
}
#endif
