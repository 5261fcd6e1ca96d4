using System.ComponentModel.DataAnnotations;
using FenteDex.Library.Pay.Attributes;

namespace FenteDex.Library.Pay.Commons.BrCode.Templates
{
    /// <summary>
    /// Additional Data Field Template (ID 62): o txid no Reference Label (05).
    /// </summary>
    public sealed class AdditionalDataFieldTemplate
    {
        [Required]
        [EmvSpecification(5, MaxLength = 25)]
        public string ReferenceLabel { get; set; }
    }
}
