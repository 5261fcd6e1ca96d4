/*
 * Builds ESC/POS sequences that feed paper, cut it, open a cash drawer and print buffered
 * page-mode data. Like the other command groups, it only returns bytes for a caller to send.
 */
using FenteDex.Helpers.EscPos.Interfaces.Commands;

namespace FenteDex.Helpers.EscPos.Epson
{
    public class PrintCommands : BaseCommands, IPrintCommands
    {
        public byte[] CarrigeReturn()
        {
            return new[] { (byte)0x0D };
        }

        public byte[] LineFeed()
        {
            return new[] { (byte)0x0A };
        }

        /// <summary>
        /// The caller chooses only the drawer pin n; the two trailing bytes are fixed.
        /// </summary>
        public byte[] OpenCashdrawer(int n)
        {
            return new[] { ESC, (byte)0x70, (byte)n, (byte)0x32, (byte)200 };
        }

        public byte[] PartialCutAfterFeed(int n)
        {
            // GS V 0x42 n feeds to the cutting position plus n motion units, then makes a partial
            // cut.
            return new[] { GS, (byte)0x56, (byte)0x42, (byte)n };
        }

        public byte[] PrintDataPM()
        {
            return new[] { ESC, (byte)0x0C };
        }

        /// <summary>
        /// PrintDataPM prints the page-mode buffer and stays in page mode. A lone form feed prints
        /// the buffer and returns to standard mode.
        /// </summary>
        public byte[] PrintDataPMandExit()
        {
            return new[] { (byte)0x0C };
        }

        public byte[] PrintFeed(int n)
        {
            return new[] { ESC, (byte)0x4A, (byte)n };
        }

        public byte[] PrintFeedLines(int n)
        {
            return new[] { ESC, (byte)0x64, (byte)n };
        }

        public byte[] PrintFeedLinesReverse(int n)
        {
            return new[] { ESC, (byte)0x65, (byte)n };
        }

        public byte[] PrintFeedReverse(int n)
        {
            return new[] { ESC, (byte)0x4B, (byte)n };
        }
    }
}
