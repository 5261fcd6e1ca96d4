using FenteDex.Helpers.EscPos.Interfaces;

namespace FenteDex.Helpers.EscPos.Extensions
{
    public static class ByteExtensions
    {
        /// <summary>
        ///     Checks if the bit at the specified offset is set (1).
        /// </summary>
        public static bool IsBitSet(this byte b, int offset)
        {
            // Shift binds tighter than &, so this tests the mask 1 << offset; offset 0 is the
            // least significant bit.
            return (b & 1 << offset) != 0;
        }

        /// <summary>
        ///     Checks if the bit at the specified offset is not set (0).
        /// </summary>
        public static bool IsBitNotSet(this byte b, int offset)
        {
            return (b & 1 << offset) == 0;
        }
    }
}
