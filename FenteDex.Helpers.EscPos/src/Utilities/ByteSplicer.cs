/*
 * Concatenates arrays in argument order, so Combine(BoldOn(), text, BoldOff()) yields their bytes
 * back to back. Any argument that is not a byte[], null included, throws ArgumentException.
 */
using System;
using System.Linq;

namespace FenteDex.Helpers.EscPos.Utilities
{
    public static class ByteSplicer
    {
        public static byte[] Combine(params object[] byteArrays)
        {
            var byteArrayBuilder = new ByteArrayBuilder();
            foreach (var byteArray in byteArrays)
            {
                if (!(byteArray is byte[]))
                    throw new ArgumentException("All passed in objects must be byte arrays.");

                byteArrayBuilder.Append((byte[])byteArray);
            }

            return byteArrayBuilder.ToArray();
        }
    }
}
