using System.Drawing;

namespace FenteDex.Helpers.EscPos.Interfaces.Commands
{
    public interface IImageCommands
    {
        /// <summary>
        /// altaDensidade true sends raster mode 0. False sends mode 3, with width and height
        /// doubled.
        /// </summary>
        byte[] BufferImage2(Image image, bool altaDensidade);
    }
}
