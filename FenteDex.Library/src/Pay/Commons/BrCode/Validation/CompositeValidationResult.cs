using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace FenteDex.Library.Pay.Commons.BrCode.Validation
{
    /// <summary>
    /// Resultado de validação que agrupa os erros de um objeto filho.
    /// </summary>
    public class CompositeValidationResult : ValidationResult
    {
        private readonly List<ValidationResult> _results = new List<ValidationResult>();

        public CompositeValidationResult(string errorMessage) : base(errorMessage)
        {
        }

        public IEnumerable<ValidationResult> Results => _results;

        public void AddResult(ValidationResult validationResult) => _results.Add(validationResult);
    }
}
