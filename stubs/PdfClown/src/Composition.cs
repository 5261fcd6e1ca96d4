// Stand-in for PDF Clown's org.pdfclown.documents.contents.composition (not the real library):
// draws on a page through PDFsharp's XGraphics. Coordinates are PDF points from the top-left corner.
using System.Collections.Generic;
using System.Drawing;
using Font = org.pdfclown.documents.contents.fonts.Font;
using org.pdfclown.documents.contents.colorSpaces;
using org.pdfclown.documents.contents.fonts;
using org.pdfclown.documents.contents.xObjects;
using PdfSharp.Drawing;

namespace org.pdfclown.documents.contents.composition
{
    public sealed class PrimitiveComposer
    {
        private XGraphics gfx;
        private readonly Page page;
        private XGraphicsPath path = new XGraphicsPath();
        private readonly List<XPoint[]> lines = new List<XPoint[]>();
        private Font font;
        private double fontSize;
        private readonly XColor strokeColor = XColors.Black;
        private XColor fillColor = XColors.Black;
        private double lineWidth = 1;
        private double[] lineDash;

        public PrimitiveComposer(Page page)
        {
            this.page = page;
        }

        private XGraphics Gfx
        {
            get
            {
                if (gfx == null)
                {
                    gfx = XGraphics.FromPdfPage(page.PdfPage, XGraphicsPdfPageOptions.Append);
                    page.Document.Composers.Add(this);
                }
                return gfx;
            }
        }

        public void SetFont(Font font, double size)
        {
            this.font = font;
            fontSize = size;
        }

        /// <summary>Shows the text with its top-left corner (the font's ascent above the baseline) at the location.</summary>
        public void ShowText(string text, PointF location)
        {
            if (string.IsNullOrEmpty(text)) return;
            Gfx.DrawString(text, font.GetXFont(fontSize), new XSolidBrush(fillColor), new XPoint(location.X, location.Y + font.GetAscent(fontSize)), XStringFormats.BaseLineLeft);
        }

        public void ShowXObject(XObject xObject, PointF location, SizeF size)
        {
            Gfx.DrawImage(xObject.Image, location.X, location.Y, size.Width, size.Height);
        }

        public void SetLineWidth(double width) { lineWidth = width; }

        public void SetLineDash(double[] dashPattern) { lineDash = dashPattern; }

        public void SetFillColor(DeviceRGBColor color) { fillColor = color.Color; }

        public void DrawRectangle(RectangleF rectangle) { path.AddRectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height); }

        public void DrawLine(PointF start, PointF end) { lines.Add(new[] { new XPoint(start.X, start.Y), new XPoint(end.X, end.Y) }); }

        public void Stroke()
        {
            var pen = new XPen(strokeColor, lineWidth);
            if (lineDash != null) { pen.DashPattern = lineDash; }
            Gfx.DrawPath(pen, path);
            foreach (var line in lines) { Gfx.DrawLine(pen, line[0], line[1]); }
            path = new XGraphicsPath();
            lines.Clear();
        }

        /// <summary>
        /// This fills only the rectangles and keeps lines for the next Stroke, while in PDF Clown a
        /// fill uses up the whole current path.
        /// </summary>
        public void Fill()
        {
            Gfx.DrawPath(new XSolidBrush(fillColor), path);
            path = new XGraphicsPath();
        }

        /// <summary>Writes what was drawn to the page.</summary>
        internal void Close()
        {
            gfx?.Dispose();
            gfx = null;
        }

        /// <summary>Content goes to the page when the file is saved; nothing is held back here.</summary>
        public void Flush() { }
    }
}
