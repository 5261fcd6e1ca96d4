using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using FenteDex.Library.Pay.Attributes;
using FenteDex.Library.Pay.Commons.BrCode.Dictionary;
using FenteDex.Library.Pay.Commons.BrCode.Templates;
using FenteDex.Library.Pay.Commons.Constants;

namespace FenteDex.Library.Pay.Commons.BrCode
{
    /// <summary>
    /// BR Code (EMV QRCPS-MPM do Banco Central): cada campo é ID (2) + tamanho (2) + valor, e o
    /// payload termina no CRC16-CCITT (campo 63).
    /// </summary>
    public sealed class BrCode : IValidatableObject
    {
        /// <summary>
        /// The CRC always goes last: it is appended after the sorted fields, not serialized with
        /// them.
        /// </summary>
        private const int CrcId = 63;

        /// <summary>
        /// Validate rejects any value other than "01".
        /// </summary>
        [Required]
        [EmvSpecification(0, MaxLength = 2)]
        public string PayloadFormatIndicator { get; set; } = "01";

        /// <summary>"12" quando o QR Code é de uso único (dinâmico).</summary>
        [EmvSpecification(1, MaxLength = 2)]
        public string PointOfInitiationMethod { get; set; }

        /// <summary>
        /// The dictionary key becomes the field ID; Validate accepts only keys 26 to 51.
        /// </summary>
        [Required]
        [ValidateObject]
        [EmvSpecification(26, IsParent = true)]
        public MerchantAccountInformationDictionary MerchantAccountInformation { get; set; } = new MerchantAccountInformationDictionary();

        [Required]
        [EmvSpecification(52, MaxLength = 4)]
        public string MerchantCategoryCode { get; set; }

        [Required]
        [EmvSpecification(53, MaxLength = 3)]
        public string TransactionCurrency { get; set; }

        /// <summary>
        /// Optional; a null amount is left out of the payload.
        /// </summary>
        [EmvSpecification(54, MaxLength = 13)]
        public string TransactionAmount { get; set; }

        [Required]
        [EmvSpecification(58, MaxLength = 2)]
        public string CountryCode { get; set; }

        [Required]
        [RequireIso8859]
        [EmvSpecification(59, MaxLength = 25)]
        public string MerchantName { get; set; }

        [Required]
        [RequireIso8859]
        [EmvSpecification(60, MaxLength = 15)]
        public string MerchantCity { get; set; }

        [ValidateObject]
        [EmvSpecification(62, IsParent = true)]
        public AdditionalDataFieldTemplate AdditionalDataField { get; set; }

        /// <summary>
        /// Payload do QR Code dinâmico do Pix: a URL (location) da cobrança no banco.
        /// </summary>
        public static string Qr_DinamicoPix(string gui, string url, string merchantCategoryCode, string currency, string countryCode,
            string merchantName, string merchantCity, string txid)
        {
            // No amount and no key are set: the dynamic payload points to the URL instead.
            var brCode = new BrCode
            {
                PointOfInitiationMethod = "12",
                MerchantCategoryCode = merchantCategoryCode,
                TransactionCurrency = currency,
                CountryCode = countryCode,
                MerchantName = merchantName,
                MerchantCity = merchantCity,
                AdditionalDataField = new AdditionalDataFieldTemplate { ReferenceLabel = txid }
            };
            // Key 26 is written as the field ID; the template fields 00 and 25 are nested inside
            // it.
            brCode.MerchantAccountInformation.Add(26, new MerchantAccountInformationTemplate { GloballyUniqueIdentifier = gui, Url = url });
            return brCode.GeneratePayload();
        }

        /// <summary>
        /// Valida e monta o payload com o CRC.
        /// </summary>
        public string GeneratePayload()
        {
            var results = new List<ValidationResult>();
            // Passing true checks every property's attributes, not just Required. Validate below
            // runs only when those pass.
            if (!Validator.TryValidateObject(this, new ValidationContext(this), results, true))
                throw new ValidationException(CommonsConstants.CONST_QrCode_ValidationError + " " + string.Join(" ", results.Select(a => a.ErrorMessage)));

            // "6304" is the CRC field's ID and length. The CRC covers the payload including these
            // four characters, then its 4 hex digits are appended.
            var payload = Serialize(this) + CrcId.ToString("00") + "04";
            return payload + Crc16(payload);
        }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (PayloadFormatIndicator != "01")
                yield return new ValidationResult(CommonsConstants.CONST_QrCode_PayloadFormatIndicatorMustBe1, new[] { nameof(PayloadFormatIndicator) });
            // The ID range is checked only when the dictionary has entries.
            if (MerchantAccountInformation == null || MerchantAccountInformation.Count == 0)
                yield return new ValidationResult(CommonsConstants.CONST_QrCode_MerchantAccountInformationIsRequired, new[] { nameof(MerchantAccountInformation) });
            else if (MerchantAccountInformation.Keys.Any(a => a < 26 || a > 51))
                yield return new ValidationResult(CommonsConstants.CONST_QrCode_MerchantAccountInformationInvalidIdentifier, new[] { nameof(MerchantAccountInformation) });
        }

        /// <summary>
        /// CRC16-CCITT (polinômio 0x1021, início 0xFFFF) em 4 dígitos hexadecimais maiúsculos.
        /// </summary>
        public static string Crc16(string payload)
        {
            // Starts at 0xFFFF with no final XOR; for "123456789" this gives "29B1".
            ushort crc = 0xFFFF;
            // Works on UTF-8 bytes, so a non-ASCII character adds more than one byte.
            foreach (var b in Encoding.UTF8.GetBytes(payload))
            {
                // Each byte enters the high half, so bits are processed most significant first.
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc.ToString("X4", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Campos com EmvSpecification em ordem de ID; os dicionários usam a chave como ID e os
        /// templates são montados por dentro.
        /// </summary>
        private static string Serialize(object obj)
        {
            // Sorting by ID gives the ascending field order; a repeated ID overwrites the earlier
            // value.
            var fields = new SortedDictionary<int, string>();
            foreach (var prop in obj.GetType().GetProperties())
            {
                var spec = prop.GetCustomAttribute<EmvSpecificationAttribute>();
                // Properties without EmvSpecification are never read.
                var value = spec == null ? null : prop.GetValue(obj);
                if (value == null)
                    continue;
                // For a dictionary, the property's own ID is ignored and each key becomes an ID.
                if (value is IDictionary dictionary)
                    foreach (DictionaryEntry item in dictionary)
                        fields[(int)item.Key] = Serialize(item.Value);
                else
                    fields[spec.Id] = spec.IsParent ? Serialize(value) : value.ToString();
            }
            // Empty values are dropped, so a template whose children are all empty disappears. The
            // length is the character count in two digits: "01" becomes "000201".
            return string.Concat(fields.Where(a => !string.IsNullOrEmpty(a.Value)).Select(a => a.Key.ToString("00") + a.Value.Length.ToString("00") + a.Value));
        }
    }
}
