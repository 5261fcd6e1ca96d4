using System.Drawing;
using org.pdfclown.documents;
using FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar.Graphics;

namespace FenteDex.Helpers.DanfeSharp.DocumentoAuxiliar
{
    /// <summary>
    /// Tudo o que ocupa um retângulo na página (mm, a partir do canto superior esquerdo).
    /// </summary>
    public abstract class DrawableBase
    {
        public float X { get; set; }
        public float Y { get; set; }
        public virtual float Width { get; set; }
        public virtual float Height { get; set; }

        public RectangleF BoundingBox => new RectangleF(X, Y, Width, Height);

        public void SetPosition(PointF p) => SetPosition(p.X, p.Y);

        public void SetPosition(float x, float y)
        {
            X = x;
            Y = y;
        }

        public void SetSize(SizeF s)
        {
            Width = s.Width;
            Height = s.Height;
        }

        public virtual void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
        {
        }
    }

    /// <summary>
    /// Elemento com estilo; com contorno, desenha a sua borda.
    /// </summary>
    public abstract class ElementoBase : DrawableBase
    {
        public Estilo Estilo { get; protected set; }

        /// <summary>Se todo o conteúdo já foi desenhado (elementos que continuam em outra página).</summary>
        public virtual bool CompletamenteDesenhada => true;

        public virtual Blocos.Tabela Tabela { get; set; }

        protected ElementoBase(Estilo estilo)
        {
            Estilo = estilo;
        }

        public override void Draw(Gfx gfx, bool PossuiContorno, Document danfe)
        {
            if (PossuiContorno && Width > 0 && Height > 0)
            {
                gfx.StrokeRectangle(BoundingBox, 0.25f);
            }
        }
    }

    public static class ExtensionsDocs
    {
        public static RectangleF CutTop(this RectangleF r, float height) => new RectangleF(r.X, r.Y + height, r.Width, r.Height - height);

        public static RectangleF CutBottom(this RectangleF r, float height) => new RectangleF(r.X, r.Y, r.Width, r.Height - height);

        public static RectangleF CutLeft(this RectangleF r, float width) => new RectangleF(r.X + width, r.Y, r.Width - width, r.Height);

        public static RectangleF InflatedRetangle(this RectangleF r, float valor) => r.InflatedRetangle(valor, valor, valor);

        /// <summary>Encolhe o retângulo: topo, base e cada lado.</summary>
        public static RectangleF InflatedRetangle(this RectangleF r, float top, float bottom, float horizontal) =>
            new RectangleF(r.X + horizontal, r.Y + top, r.Width - 2 * horizontal, r.Height - top - bottom);
    }
}
