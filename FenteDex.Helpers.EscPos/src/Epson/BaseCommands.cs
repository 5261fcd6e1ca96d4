using FenteDex.Helpers.EscPos.Interfaces;

namespace FenteDex.Helpers.EscPos.Epson
{
    public abstract class BaseCommands : IBaseCommands
    {
        /// <summary>
        /// Tamanho máximo de caracteres da linha.
        /// </summary>
        public int TamanhoMax => 42;

        /// <summary>
        /// ESC (0x1b) and GS (0x1d) are the prefixes of most commands in the derived classes.
        /// </summary>
        public byte ESC => 0x1b;

        public byte GS => 0x1d;

    }
}
