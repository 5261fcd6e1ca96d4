/*
 * Holds shared application settings and message texts as static fields. These cover build and
 * increment numbers for the app and for the service, a timeout in seconds with its message, status
 * texts, the names the app shows, and the error texts for QR code payload checks. The fields are
 * static but neither const nor readonly, so any code can reassign them, and the new value is then
 * seen process-wide.
 */
namespace FenteDex.Library.Pay.Commons.Constants
{
    public static class CommonsConstants
    {

        #region APP INFORMATIONS

        /// <summary>
        /// Constantes utilizadas no Templete de Apresentação de cada plataforma.
        /// </summary>
        public static int ConstApp_CurrentBuild = 880;

        public static int ConstApp_CurrentIncrement = 1;

        /// <summary>
        /// This is a count of seconds, so a caller passing it to an API that takes milliseconds
        /// must multiply it by 1000.
        /// </summary>
        public static int Const_TimeOutSecounds = 10;

        public static string Const_MessagemTimeOut = "Servidor sem resposta";

        public static string CONST_Operacao_Autorizado = "Autorizado!";

        public static string CONST_Operacao_Cancelado = "Cancelado!";

        /// <summary>
        /// The text holds literal braces, so it must not be used as a string.Format format string,
        /// where "{STEP" raises FormatException.
        /// </summary>
        public static string CONST_MesangemBarcode = "{STEP BARCODE IMPRESS}";

        public static string Const_NameApp = "BeltaDex";

        public static string Const_NameSoftwareHouse = "FenteDex";

        #endregion

        #region Const_QrCode

        /// <summary>
        /// This is a format string whose {0} takes the name of the failed check; for example,
        /// string.Format(text, "Crc") gives "Validation for Crc failed.".
        /// </summary>
        public static string CONST_QrCode_CompositeValidationFailed = "Validation for {0} failed.";

        public static string CONST_QrCode_FailedToDecode = "Failed to decode the QR code.";

        /// <summary>
        /// This text ends with a trailing space, unlike the indicator-3 text, so any exact
        /// comparison against it must keep that space.
        /// </summary>
        public static string CONST_QrCode_IfTipOrConvenienceIndicator2ThenDependencyRequired = "If Tip or Convenience Indicator is set to 2, Value of Convenience Fee Fixed is required. ";

        public static string CONST_QrCode_IfTipOrConvenienceIndicator3ThenDependencyRequired = "If Tip or Convenience Indicator is set to 3, Value of Convenience Fee Percentage is required.";

        public static string CONST_QrCode_InvalidCrc = "QR data has an invalid CRC.";

        public static string CONST_QrCode_MerchantAccountInformationInvalidIdentifier = "Merchant Account Information ID allocation must be between 26 and 51.";

        public static string CONST_QrCode_MerchantAccountInformationIsRequired = "At least one Globally Unique Identifier of the Merchant Account Information node is required.";

        public static string CONST_QrCode_PayloadFormatIndicatorMustBe1 = "In this version of the specification, the Payload Format Indicator has the value '01'.";

        public static string CONST_QrCode_TipOrConvenienceIndicatorMustBeBetween1and3 = "Tip or Convenience Indicator must be either 1, 2, or 3.";

        public static string CONST_QrCode_ValidationError = "The payload cannot be generated because there are validation errors.";

        #endregion

        #region APP INFORMATIONS - SERVICE

        /// <summary>
        /// Constantes utilizadas no Templete de Apresentação de cada plataforma.
        /// </summary>
        public static int ConstService_CurrentBuild = 880;

        public static int ConstService_CurrentIncrement = 1;

        #endregion
    }
}
