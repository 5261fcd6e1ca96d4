// Stand-in for PDF Clown's org.pdfclown.documents.contents (not the real library): XObjects,
// images, colors and standard fonts over PDFsharp.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;

namespace org.pdfclown.documents.contents.xObjects
{
    /// <summary>An image or a form that a composer can show.</summary>
    public class XObject
    {
        internal XObject(XImage image) { Image = image; }

        internal XImage Image { get; private set; }
    }
}

namespace org.pdfclown.documents.contents.entities
{
    public sealed class Image
    {
        private readonly XImage image;

        private Image(XImage image) { this.image = image; }

        /// <summary>Reads a JPEG or PNG image; null when the data is no image PDFsharp reads.</summary>
        public static Image Get(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            try { return new Image(XImage.FromStream(copy)); }
            catch (Exception) { return null; }
        }

        public xObjects.XObject ToXObject(Document context) => new xObjects.XObject(image);
    }
}

namespace org.pdfclown.documents.contents.colorSpaces
{
    public sealed class DeviceRGBColor
    {
        public DeviceRGBColor(double r, double g, double b)
        {
            Color = XColor.FromArgb((int)(r * 255), (int)(g * 255), (int)(b * 255));
        }

        public static readonly DeviceRGBColor Black = new DeviceRGBColor(0, 0, 0);

        internal XColor Color { get; private set; }
    }
}

namespace org.pdfclown.documents.contents.fonts
{
    public abstract class Font
    {
        private static readonly XGraphics measure = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
        private readonly Dictionary<double, XFont> sizes = new Dictionary<double, XFont>();

        internal abstract string FamilyName { get; }

        internal abstract XFontStyleEx Style { get; }

        /// <summary>Ascent and descent, in thousandths of the font size.</summary>
        internal abstract double Ascent { get; }

        internal abstract double Descent { get; }

        internal XFont GetXFont(double size)
        {
            if (!sizes.TryGetValue(size, out var font))
            {
                font = new XFont(FamilyName, size, Style);
                sizes[size] = font;
            }
            return font;
        }

        /// <summary>Width of the text, in points, at the given size.</summary>
        public double GetWidth(string text, double size) => string.IsNullOrEmpty(text) ? 0 : measure.MeasureString(text, GetXFont(size)).Width;

        /// <summary>Line height (ascent to descent), in points, at the given size.</summary>
        public double GetLineHeight(double size) => (Ascent + Descent) * size / 1000;

        internal double GetAscent(double size) => Ascent * size / 1000;
    }

    /// <summary>
    /// The standard 14 PDF fonts, with their own ascent and descent. PDFsharp embeds TrueType
    /// fonts, so the glyphs come from the metric-compatible Liberation fonts (Debian's
    /// fonts-liberation) where those files exist, else from the platform fonts.
    /// </summary>
    public sealed class StandardType1Font : Font
    {
        public enum FamilyEnum { Courier, Helvetica, Times }

        private readonly FamilyEnum family;
        private readonly bool bold;
        private readonly bool italic;

        static StandardType1Font()
        {
            if (GlobalFontSettings.FontResolver == null)
            {
                if (System.IO.File.Exists(LiberationResolver.Pasta + "LiberationSans-Regular.ttf")) { GlobalFontSettings.FontResolver = new LiberationResolver(); }
                else { GlobalFontSettings.UseWindowsFontsUnderWindows = true; }
            }
        }

        public StandardType1Font(Document context, FamilyEnum family, bool bold, bool italic)
        {
            this.family = family;
            this.bold = bold;
            this.italic = italic;
        }

        internal override string FamilyName => family == FamilyEnum.Courier ? "Courier New" : family == FamilyEnum.Times ? "Times New Roman" : "Arial";

        internal override XFontStyleEx Style => (bold ? XFontStyleEx.Bold : XFontStyleEx.Regular) | (italic ? XFontStyleEx.Italic : XFontStyleEx.Regular);

        internal override double Ascent => family == FamilyEnum.Courier ? 629 : family == FamilyEnum.Times ? 683 : 718;

        internal override double Descent => family == FamilyEnum.Courier ? 157 : family == FamilyEnum.Times ? 217 : 207;

        private sealed class LiberationResolver : IFontResolver
        {
            internal const string Pasta = "/usr/share/fonts/truetype/liberation/";

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                var nome = familyName.StartsWith("Courier") ? "LiberationMono" : familyName.StartsWith("Times") ? "LiberationSerif" : "LiberationSans";
                var estilo = isBold && isItalic ? "-BoldItalic" : isBold ? "-Bold" : isItalic ? "-Italic" : "-Regular";
                return new FontResolverInfo(Pasta + nome + estilo + ".ttf");
            }

            public byte[] GetFont(string faceName) => System.IO.File.ReadAllBytes(faceName);
        }
    }
}
