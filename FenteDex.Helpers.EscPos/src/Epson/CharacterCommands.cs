/*
 * Builds the ESC/POS byte sequences that change how text is printed. Each method returns a fresh
 * array made of the ESC or GS prefix from BaseCommands, a command byte and usually one parameter,
 * and sends nothing itself. Callers join the arrays, for example with ByteSplicer.Combine, and
 * hand them to a printer's writer. The On/Off pairs differ only in their last byte, 1 or 0.
 */
using FenteDex.Helpers.EscPos.Enums;
using FenteDex.Helpers.EscPos.Interfaces.Commands;

namespace FenteDex.Helpers.EscPos.Epson
{
    public class CharacterCommands : BaseCommands, ICharacterCommands
    {
        public byte[] BoldOff()
        {
            return new[] { ESC, (byte)0x45, (byte)0 };
        }

        public byte[] BoldOn()
        {
            return new[] { ESC, (byte)0x45, (byte)1 };
        }       

        public byte[] CancelPrint()
        {
            return new[] { (byte)0x18 };
        }

        /// <summary>
        /// Gives the same three bytes as SetCharCode. Every int parameter in this class is cast to
        /// byte, so in an unchecked context only its low 8 bits are sent: 300 becomes 44.
        /// </summary>
        public byte[] CharSet(int n)
        {
            return new[] { ESC, (byte)0x74, (byte)n };
        }

        public byte[] DoubleStrikeOff()
        {
            return new[] { ESC, (byte)0x47, (byte)0 };
        }

        public byte[] DoubleStrikeOn()
        {
            return new[] { ESC, (byte)0x47, (byte)1 };
        }

        public byte[] PrintMode(int n)
        {
            return new[] { ESC, (byte)0x21, (byte)n };
        }

        public byte[] ReverseWBOff()
        {
            return new[] { GS, (byte)0x42, (byte)0 };
        }

        public byte[] ReverseWBOn()
        {
            return new[] { GS, (byte)0x42, (byte)1 };
        }

        public byte[] Rotate90Off()
        {
            return new[] { ESC, (byte)0x56, (byte)0 };
        }

        public byte[] Rotate90On()
        {
            return new[] { ESC, (byte)0x56, (byte)1 };
        }

        public byte[] SelectFont(int n)
        {
            return new[] { ESC, (byte)0x4D, (byte)n };
        }

        public byte[] SetCharCode(int n)
        {
            return new[] { ESC, (byte)0x74, (byte)n };
        }

        public byte[] SetColor(int n)
        {
            return new[] { ESC, (byte)0x72, (byte)n };
        }

        /// <summary>
        /// The enum is cast straight to its numeric value, so Alignment's member values must equal
        /// the printer's parameter codes.
        /// </summary>
        public byte[] SetAlignment(Alignment n)
        {
            return new[] { ESC, (byte)0x61, (byte)n };
        }

        /// <summary>
        /// In ESC/POS the high nibble of n picks the width multiplier and the low nibble the
        /// height, so 0x11 asks for double width and double height.
        /// </summary>
        public byte[] Size(int n)
        {
            return new[] { GS, (byte)0x21, (byte)n };
        }

        public byte[] Spacing(int n)
        {
            return new[] { ESC, (byte)0x20, (byte)n };
        }

        public byte[] UnderLineOff()
        {
            return new[] { ESC, (byte)0x2D, (byte)0 };
        }

        public byte[] UnderLineOn()
        {
            return new[] { ESC, (byte)0x2D, (byte)1 };
        }

        public byte[] UpSideDownOff()
        {
            return new[] { ESC, (byte)0x7B, (byte)0 };
        }

        public byte[] UpSideDownOn()
        {
            return new[] { ESC, (byte)0x7B, (byte)1 };
        }

        public byte[] SmoothOn()
        {
            return new[] { GS, (byte)0x62, (byte)0x01 };
        }

        public byte[] SmoothOff()
        {
            return new[] { GS, (byte)0x62, (byte)0x00 };
        }
    }
}
