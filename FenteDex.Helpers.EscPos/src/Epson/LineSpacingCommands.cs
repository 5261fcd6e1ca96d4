/*
 * Sets the line spacing to n motion units with ESC 3 n, or restores the printer's default spacing
 * with ESC 2.
 */
using FenteDex.Helpers.EscPos.Interfaces.Commands;

namespace FenteDex.Helpers.EscPos.Epson
{
    public class LineSpacingCommands : BaseCommands, ILineSpacingCommands
    {
        public byte[] DefaultSpace()
        {
            return new[] { ESC, (byte)0x32 };
        }

        public byte[] SetLineSpace(int n)
        {
            return new[] { ESC, (byte)0x33, (byte)n };
        }
    }
}
