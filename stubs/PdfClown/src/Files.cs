// Stand-in for PDF Clown's org.pdfclown.files (not the real library): a PDF file over PDFsharp.
using System;
using org.pdfclown.bytes;
using org.pdfclown.documents;
using PdfSharp.Pdf.IO;

namespace org.pdfclown.files
{
    public enum SerializationModeEnum
    {
        Standard
    }

    public sealed class File : IDisposable
    {
        /// <summary>A new, empty file.</summary>
        public File()
        {
            Document = new Document(new PdfSharp.Pdf.PdfDocument(), null);
        }

        /// <summary>Opens an existing PDF (its pages can then become XObjects).</summary>
        public File(IInputStream stream)
        {
            var source = new System.IO.MemoryStream();
            stream.BaseStream.CopyTo(source);
            source.Position = 0;
            Document = new Document(PdfReader.Open(source, PdfDocumentOpenMode.Import), source);
        }

        public Document Document { get; private set; }

        public void Save(string path, SerializationModeEnum mode)
        {
            Document.EndComposers();
            Document.PdfDocument.Save(path);
        }

        public void Save(IOutputStream stream, SerializationModeEnum mode)
        {
            Document.EndComposers();
            Document.PdfDocument.Save(stream.BaseStream, false);
        }

        public void Dispose()
        {
            Document.EndComposers();
            Document.PdfDocument.Dispose();
        }
    }
}
