/*
 * Builds ESC/POS sequences that switch between page mode and standard mode, set the print
 * direction and define the page-mode area.
 */
using FenteDex.Helpers.EscPos.Interfaces.Commands;

namespace FenteDex.Helpers.EscPos.Epson.Commands
{
    public class PositonCommands : BaseCommands, IPositionCommands
    {
        /// <summary>
        /// Each coordinate arrives as a low and a high byte, so a width of 512 dots is passed as
        /// dxL 0 and dxH 2.
        /// </summary>
        public byte[] ConfigurePage(int xL, int xH, int yL, int yH, int dxL, int dxH, int dyL, int dyH)
        {
            return new byte[] { ESC, (byte)0x57, (byte)xL, (byte)xH, (byte)yL, (byte)yH, (byte)dxL, (byte)dxH, (byte)dyL, (byte)dyH };
        }

        public byte[] PrintDirection(int n = 0)
        {
            return new byte[] { ESC, (byte)0x54, (byte)n };
        }

        public byte[] SetPageMode()
        {
            return new byte[] { ESC, (byte)0x4c };
        }

        public byte[] SetStandardMode()
        {
            return new byte[] { ESC, (byte)0x53 };
        }
    }
}
