// Stand-in for PDF Clown's org.pdfclown.documents (not the real library): document and pages over PDFsharp.
using System.Collections.Generic;
using System.Drawing;
using org.pdfclown.documents.contents.composition;
using org.pdfclown.documents.contents.xObjects;
using org.pdfclown.documents.interchange.metadata;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace org.pdfclown.documents
{
    public sealed class Document
    {
        internal readonly List<PrimitiveComposer> Composers = new List<PrimitiveComposer>();
        internal readonly System.IO.Stream Source;

        internal Document(PdfDocument pdfDocument, System.IO.Stream source)
        {
            PdfDocument = pdfDocument;
            Source = source;
            Pages = new Pages(this);
            Information = new Information(pdfDocument.Info);
        }

        internal PdfDocument PdfDocument { get; private set; }

        public Pages Pages { get; private set; }

        public Information Information { get; private set; }

        /// <summary>Writes out what the open composers drew, before the file is saved.</summary>
        internal void EndComposers()
        {
            foreach (var composer in Composers) { composer.Close(); }
            Composers.Clear();
        }
    }

    public sealed class Pages
    {
        private readonly Document document;

        internal Pages(Document document) { this.document = document; }

        public int Count => document.PdfDocument.PageCount;

        public Page this[int index] => new Page(document, document.PdfDocument.Pages[index], index);

        public void Add(Page page)
        {
            document.PdfDocument.Pages.Add(page.PdfPage);
            page.Index = Count - 1;
        }
    }

    /// <summary>A page; its size is in PDF points.</summary>
    public sealed class Page
    {
        public Page(Document document, SizeF size)
        {
            Document = document;
            PdfPage = new PdfPage(document.PdfDocument) { Width = XUnit.FromPoint(size.Width), Height = XUnit.FromPoint(size.Height) };
        }

        internal Page(Document document, PdfPage page, int index)
        {
            Document = document;
            PdfPage = page;
            Index = index;
        }

        public Document Document { get; private set; }

        internal PdfPage PdfPage { get; private set; }

        internal int Index { get; set; }

        /// <summary>This page as a form to show in another document.</summary>
        public XObject ToXObject(Document context)
        {
            // Only a page of a file opened from a stream can become an XObject here, since Source
            // is null for a new file; PDF Clown converts any page.
            Document.Source.Position = 0;
            var form = XPdfForm.FromStream(Document.Source);
            form.PageNumber = Index + 1;
            return new XObject(form);
        }
    }
}

namespace org.pdfclown.documents.interchange.metadata
{
    public sealed class Information
    {
        private readonly PdfDocumentInformation info;

        internal Information(PdfDocumentInformation info) { this.info = info; }

        public string this[objects.PdfName key]
        {
            get => info.Elements.GetString("/" + key.Value);
            set => info.Elements.SetString("/" + key.Value, value ?? string.Empty);
        }

        public System.DateTime? CreationDate
        {
            get => info.CreationDate;
            set => info.CreationDate = value ?? System.DateTime.Now;
        }

        public string Creator { get => info.Creator; set => info.Creator = value; }

        public string Title { get => info.Title; set => info.Title = value; }
    }
}
