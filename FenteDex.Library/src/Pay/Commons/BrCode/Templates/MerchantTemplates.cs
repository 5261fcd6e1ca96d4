using System.ComponentModel.DataAnnotations;
using FenteDex.Library.Pay.Attributes;

namespace FenteDex.Library.Pay.Commons.BrCode.Templates
{
    /// <summary>
    /// Merchant Account Information (IDs 26 a 51) do BR Code: o GUI do arranjo (br.gov.bcb.pix)
    /// e a chave (QR estático) ou a URL do payload (QR dinâmico).
    /// </summary>
    public sealed class MerchantAccountInformationTemplate
    {
        [Required]
        [EmvSpecification(0, MaxLength = 32)]
        public string GloballyUniqueIdentifier { get; set; }

        [EmvSpecification(1, MaxLength = 77)]
        public string Chave { get; set; }

        [EmvSpecification(2, MaxLength = 72)]
        public string InfoAdicional { get; set; }

        [EmvSpecification(25, MaxLength = 77)]
        public string Url { get; set; }
    }

    /// <summary>
    /// Merchant Unreserved Template (IDs 80 a 99).
    /// </summary>
    public sealed class MerchantUnreservedTemplate
    {
        [Required]
        [EmvSpecification(0, MaxLength = 32)]
        public string GloballyUniqueIdentifier { get; set; }

        [EmvSpecification(1, MaxLength = 99)]
        public string ContextSpecificData { get; set; }
    }
}
