using System.ComponentModel.DataAnnotations;
using FenteDex.Library.Pay.Commons.BrCode;
using FenteDex.Library.Pay.Commons.BrCode.Objects;
using Xunit;

namespace FenteDex.Tests
{
    /// <summary>
    /// The dynamic Pix BR Code that PixHelper puts in the QR code.
    /// </summary>
    public class BrCodeTests
    {
        [Fact]
        public void Crc16_IsCcittFalse()
        {
            // Check value of CRC-16/CCITT-FALSE (poly 0x1021, init 0xFFFF).
            Assert.Equal("29B1", BrCode.Crc16("123456789"));
        }

        [Fact]
        public void Qr_DinamicoPix_BuildsTheEmvFieldsAndEndsWithTheirCrc()
        {
            var payload = BrCode.Qr_DinamicoPix("br.gov.bcb.pix", "pix.example.com/qr/v2/abc", "0000",
                Iso4217Currency.Brazil.Value.NumericCode, "BR", "POSTO EXEMPLO", "PORTO ALEGRE", "***");

            // Each field is ID, two-digit length, then value. "2647" is field 26 holding 47
            // characters: "0014br.gov.bcb.pix" (18) plus "2525pix.example.com/qr/v2/abc" (29).
            // Field 63 stops at its length "04".
            Assert.Equal("000201" + "010212"
                + "2647" + "0014br.gov.bcb.pix" + "2525pix.example.com/qr/v2/abc"
                + "52040000" + "5303986" + "5802BR" + "5913POSTO EXEMPLO" + "6012PORTO ALEGRE"
                + "6207" + "0503***" + "6304", payload.Substring(0, payload.Length - 4));
            // The CRC covers everything before it, including the "6304" that announces it.
            Assert.Equal(BrCode.Crc16(payload.Substring(0, payload.Length - 4)), payload.Substring(payload.Length - 4));
        }

        [Fact]
        public void Qr_DinamicoPix_WithoutMerchantName_IsRejected()
        {
            // A missing merchant name fails validation before any text is built.
            Assert.Throws<ValidationException>(() => BrCode.Qr_DinamicoPix("br.gov.bcb.pix", "pix.example.com/qr/v2/abc", "0000",
                "986", "BR", null, "PORTO ALEGRE", "***"));
        }
    }
}
