namespace FenteDex.Helpers.EscPos.Interfaces
{
    public interface IBaseCommands
    {
        int TamanhoMax { get; }

        /// <summary>
        /// Prefix bytes that start the command arrays built by the Epson classes.
        /// </summary>
        byte ESC { get; }

        byte GS { get; }
    }
}
