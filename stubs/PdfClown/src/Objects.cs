// Stand-in for PDF Clown's org.pdfclown.objects (not the real library).
namespace org.pdfclown.objects
{
    public sealed class PdfName
    {
        public PdfName(string value) { Value = value; }

        public string Value { get; private set; }
    }
}
