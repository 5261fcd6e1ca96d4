/*
 * Turns a bitmap into monochrome bit arrays, one bit per pixel with the highest bit first, in two
 * layouts: row by row, or in 24-row bands stored column by column.
 */
using System.Drawing;

namespace FenteDex.Helpers.EscPos.Utilities
{
    public class ImageHelper
    {
        public byte[] GetBytesFromBitmap(Bitmap image)
        {
            // Rows are padded to whole bytes: a width of 10 gives 2 bytes per row, and pixel 9
            // sets bit 0x40 of the second byte. Only pure white stays unset, and alpha is ignored.
            var bytesPerRow = (image.Width + 7) / 8;
            var array = new byte[bytesPerRow * image.Height];

            for (var i = 0; i < image.Height; i++)
            {
                var rowOffset = i * bytesPerRow;
                for (var j = 0; j < image.Width; j++)
                {
                    var pixel = image.GetPixel(j, i);
                    if (IsWhite(pixel)) continue;

                    array[rowOffset + j / 8] |= (byte)(1 << (7 - (j % 8)));
                }
                    
            }
            
            return array;
        }

        public byte[] GetBytesFromBitmap2(Bitmap image)
        {
            // Each 24-row band gives 3 bytes per column, with the top row in the highest bit. With
            // a height of 30 there are 2 bands, and row 29 is band 1, k 5, which sets mask 4 in
            // the column's first byte.
            byte[] array = new byte[(image.Height + 23) / 24 * image.Width * 3];

            for (int j = 0; j < image.Height / 24 + 1; j++)
            {
                for (int i = 0; i < image.Width; i++)
                {
                    for (int k = 0; k < 24; k++)
                    {
                        if (j * 24 + k < image.Height)
                        {
                            // We'll consider dark colors as black and others as white
                            Color pixel = image.GetPixel(i, j * 24 + k);
                            // A pixel prints if any single channel is at most 160, so pure red
                            // counts as dark.
                            if (pixel.R <= 160 || pixel.G <= 160 || pixel.B <= 160)
                            {   // Dark color, consider it black
                                array[(j * image.Width + i) * 3 + k / 8] |= (byte)(128 >> (k % 8));
                            }
                        }
                    }
                }
            }

            return array;
        }


        private bool IsWhite(Color color)
        {
            return color.R == 255 && color.G == 255 && color.B == 255;
        }

        private bool IsBlack(Color color)
        {
            return color.R == 0 && color.G == 0 && color.B == 0;
        }
    }
}
