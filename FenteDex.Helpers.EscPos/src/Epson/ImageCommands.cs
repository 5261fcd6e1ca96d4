using System.Drawing;
using FenteDex.Helpers.EscPos.Interfaces.Commands;
using FenteDex.Helpers.EscPos.Utilities;

namespace FenteDex.Helpers.EscPos.Epson
{
    public class ImageCommands : BaseCommands, IImageCommands
    {
        public byte[] BufferImage2(Image image, bool altaDensidade)
        {
            using (var bitmap = new Bitmap(image.Width, image.Height))
            {
                // Fundo branco: os pixels transparentes do logo seriam lidos como pretos.
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    g.DrawImage(image, 0, 0, image.Width, image.Height);
                }

                // GS v 0 m xL xH yL yH d1..dk: x em bytes por linha, y em linhas de pontos; m = 0
                // densidade normal, 3 largura e altura dobradas.
                var largura = (bitmap.Width + 7) / 8;
                var cabecalho = new[] { GS, (byte)0x76, (byte)0x30, (byte)(altaDensidade ? 0 : 3), (byte)(largura % 256), (byte)(largura / 256), (byte)(bitmap.Height % 256), (byte)(bitmap.Height / 256) };
                return ByteSplicer.Combine(cabecalho, new ImageHelper().GetBytesFromBitmap(bitmap));
            }
        }
    }
}
