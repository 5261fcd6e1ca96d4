/*
 * Validation attribute for a property that holds a nested object. It runs DataAnnotations
 * validation on that object and bundles any failures into one CompositeValidationResult, whose
 * message is formatted with the outer property's display name. A null value passes.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.Pay.Commons.BrCode.Validation;
using FenteDex.Library.Pay.Commons.Constants;

namespace FenteDex.Library.Pay.Attributes
{
    public class ValidateObjectAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(
            object value,
            ValidationContext validationContext)
        {
            List<ValidationResult> results = new List<ValidationResult>();

            if (value != null)
            {
                // A fresh context targets the nested object, so its own attributes are checked
                // instead of the outer object's.
                var context = new ValidationContext(value, null, null);

                // The boolean result is ignored and failures are detected through results.Count.
                // With validateAllProperties true, every attribute is checked, not just Required.
                Validator.TryValidateObject(
                    value,
                    context,
                    results,
                    validateAllProperties: true
                );

                if (results.Count != 0)
                {
                    var compositeResults = new CompositeValidationResult(
                        string.Format(System.Globalization.CultureInfo.CurrentCulture, CommonsConstants.CONST_QrCode_CompositeValidationFailed, validationContext.DisplayName)
                    );
                    results.ForEach(compositeResults.AddResult);

                    return compositeResults;
                }
            }

            return ValidationResult.Success;
        }
    }
}
