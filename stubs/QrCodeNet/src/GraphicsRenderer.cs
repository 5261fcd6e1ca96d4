// Stand-in for QrCode.Net (Gma.QrCodeNet.Encoding.Windows.Render), not the real library: draws a
// BitMatrix with System.Drawing at a fixed image size.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    public enum QuietZoneModules
    {
        Zero = 0,
        Two = 2,
        Four = 4
    }

    /// <summary>
    /// Image of a fixed width in pixels; the modules get the largest whole size that fits.
    /// </summary>
    public class FixedCodeSize
    {
        public FixedCodeSize(int qrCodeWidth, QuietZoneModules quietZone)
        {
            QrCodeWidth = qrCodeWidth;
            QuietZone = quietZone;
        }

        public int QrCodeWidth { get; }

        public QuietZoneModules QuietZone { get; }
    }

    public class GraphicsRenderer
    {
        private readonly FixedCodeSize mTamanho;
        private readonly Brush mEscuro;
        private readonly Brush mClaro;

        public GraphicsRenderer(FixedCodeSize tamanho, Brush escuro, Brush claro)
        {
            mTamanho = tamanho;
            mEscuro = escuro;
            mClaro = claro;
        }

        public void WriteToStream(BitMatrix matrix, ImageFormat formato, Stream stream)
        {
            var zona = (int)mTamanho.QuietZone;
            var modulos = matrix.Width + 2 * zona;
            var lado = mTamanho.QrCodeWidth;
            var modulo = Math.Max(1, lado / modulos);
            // The code is centred; what the whole modules leave over becomes light margin.
            var margem = (lado - modulo * modulos) / 2 + zona * modulo;
            using (var imagem = new Bitmap(lado, lado))
            {
                using (var g = Graphics.FromImage(imagem))
                {
                    g.FillRectangle(mClaro, 0, 0, lado, lado);
                    for (var y = 0; y < matrix.Width; y++)
                        for (var x = 0; x < matrix.Width; x++)
                            if (matrix[x, y])
                                g.FillRectangle(mEscuro, margem + x * modulo, margem + y * modulo, modulo, modulo);
                }
                imagem.Save(stream, formato);
            }
        }
    }
}
