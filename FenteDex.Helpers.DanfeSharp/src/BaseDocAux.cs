using org.pdfclown.documents;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    /// <summary>
    /// O arquivo PDF de um documento auxiliar e o seu estilo padrão (menor no 80 mm).
    /// </summary>
    public class BaseDocAux
    {
        public org.pdfclown.files.File File { get; private set; }

        public Document PdfDocument { get; private set; }

        public Estilo EstiloPadrao { get; private set; }

        public BaseDocAux(bool is80mm)
        {
            File = new org.pdfclown.files.File();
            PdfDocument = File.Document;
            EstiloPadrao = Utils.CriarEstiloNew(PdfDocument, is80mm, 6, is80mm ? 7 : 10);
        }
    }
}
