using System;
using System.Drawing;
using org.pdfclown.documents.contents.colorSpaces;
using org.pdfclown.documents.contents.composition;
using org.pdfclown.documents.contents.xObjects;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics
{
    /// <summary>
    /// Desenha numa página; recebe medidas em mm e as passa ao PDF em pontos.
    /// </summary>
    public class Gfx
    {
        /// <summary>
        /// 72 points per inch divided by 25.4 mm per inch, about 2.835 points per millimetre.
        /// </summary>
        public const float PontosPorMm = 72f / 25.4f;

        public PrimitiveComposer PrimitiveComposer { get; private set; }

        public Gfx(PrimitiveComposer primitiveComposer)
        {
            PrimitiveComposer = primitiveComposer ?? throw new ArgumentNullException(nameof(primitiveComposer));
        }

        private static PointF Pu(float x, float y) => new PointF(x * PontosPorMm, y * PontosPorMm);

        private static RectangleF Pu(RectangleF r) => new RectangleF(r.X * PontosPorMm, r.Y * PontosPorMm, r.Width * PontosPorMm, r.Height * PontosPorMm);

        /// <summary>Escreve uma linha de texto alinhada dentro do retângulo; a que não cabe na largura é reduzida.</summary>
        public void DrawString(string str, RectangleF rect, Fonte fonte, AlinhamentoHorizontal ah = AlinhamentoHorizontal.Esquerda, AlinhamentoVertical av = AlinhamentoVertical.Topo)
        {
            if (string.IsNullOrEmpty(str)) return;

            var largura = fonte.MedirLarguraTexto(str);
            // Text wider than the box is drawn at a proportionally smaller size, e.g. 10 pt text
            // 50 mm wide in a 40 mm box becomes 8 pt. A box of zero width is left unchanged.
            if (largura > rect.Width && rect.Width > 0)
            {
                fonte = new Fonte(fonte.FonteInterna, fonte.Tamanho * rect.Width / largura);
                largura = rect.Width;
            }
            var x = ah == AlinhamentoHorizontal.Esquerda ? rect.X : ah == AlinhamentoHorizontal.Centro ? rect.X + (rect.Width - largura) / 2 : rect.Right - largura;
            // The vertical position uses the line height of the possibly reduced font.
            var y = av == AlinhamentoVertical.Topo ? rect.Y : av == AlinhamentoVertical.Centro ? rect.Y + (rect.Height - fonte.AlturaLinha) / 2 : rect.Bottom - fonte.AlturaLinha;

            PrimitiveComposer.SetFont(fonte.FonteInterna, fonte.Tamanho);
            PrimitiveComposer.ShowText(str, Pu(x, y));
        }

        public void ShowXObject(XObject xobj, RectangleF r)
        {
            // A null object is ignored, e.g. when a QR image could not be loaded.
            if (xobj == null) return;
            var pr = Pu(r);
            PrimitiveComposer.ShowXObject(xobj, pr.Location, pr.Size);
        }

        /// <summary>
        /// Line width is passed on unconverted, so it is in points, unlike the millimetre inputs of
        /// the other methods.
        /// </summary>
        public void SetLineWidth(float w) => PrimitiveComposer.SetLineWidth(w);

        /// <summary>
        /// Dash lengths are also passed unconverted. Null is passed on as null.
        /// </summary>
        public void SetLineDash(float[] tracos) => PrimitiveComposer.SetLineDash(tracos == null ? null : Array.ConvertAll(tracos, t => (double)t));

        public void SetFillColor(DeviceRGBColor cor) => PrimitiveComposer.SetFillColor(cor);

        /// <summary>
        /// This only adds a rectangle to the path. Fill or Stroke must follow for anything to
        /// appear.
        /// </summary>
        public void DrawRectangle(RectangleF r) => PrimitiveComposer.DrawRectangle(Pu(r));

        public void DrawLine(float x1, float y1, float x2, float y2) => PrimitiveComposer.DrawLine(Pu(x1, y1), Pu(x2, y2));

        public void StrokeRectangle(RectangleF r, float larguraLinha)
        {
            SetLineWidth(larguraLinha);
            DrawRectangle(r);
            Stroke();
        }

        public void Stroke() => PrimitiveComposer.Stroke();

        public void Fill() => PrimitiveComposer.Fill();

        public void Flush() => PrimitiveComposer.Flush();
    }
}
