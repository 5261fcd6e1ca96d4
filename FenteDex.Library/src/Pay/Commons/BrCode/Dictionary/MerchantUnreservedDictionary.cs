/*
 * Int-keyed dictionary of MerchantUnreservedTemplate values that validates itself. It runs
 * DataAnnotations validation on each stored template and gathers every failure into a single
 * result list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using FenteDex.Library.Pay.Commons.BrCode.Templates;

namespace FenteDex.Library.Pay.Commons.BrCode.Dictionary
{
    public sealed class MerchantUnreservedDictionary : Dictionary<int, MerchantUnreservedTemplate>, IValidatableObject
    {
        private bool _validating;

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // When validation of an entry reaches this dictionary again, the nested call yields
            // nothing, which stops endless recursion.
            if (_validating)
            {
                return new ValidationResult[0];
            }

            try
            {
                _validating = true;
                var ret = new List<ValidationResult>();
                foreach (var item in this)
                {
                    // The ValidationContext constructor throws for a null template.
                    var ctx = new ValidationContext(item.Value, null, null);
                    Validator.TryValidateObject(item.Value, ctx, ret, true);
                }
                return ret;
            }
            finally
            {
                // The flag is cleared in finally so an exception during one pass does not block
                // every later validation.
                _validating = false;
            }
        }
    }
}
