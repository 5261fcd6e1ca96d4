/*
 * Holds the fixed request values: the file extensions and MIME types, the TipoArquivo codes passed
 * to the fiscal export (1 for XML, 2 for PDF), and the user id set on each request the helper
 * builds.
 */
namespace FenteDex.Helpers.EvolutionHelper.Send
{
    internal static class EvolutionSendConstants
    {
        public const string DDI_BRASIL = "55";
        public const string EXTENSAO_XML = "xml";
        public const string EXTENSAO_PDF = "pdf";
        public const string MIME_TYPE_XML = "application/xml";
        public const string MIME_TYPE_PDF = "application/pdf";
        public const int TIPO_ARQUIVO_XML = 1;
        public const int TIPO_ARQUIVO_PDF = 2;
        public const string USUARIO_SISTEMA_ID = "966089e4-98ef-45c3-bed6-f959edf279fe";
    }
}
