namespace FenteDex.Helpers.EscPos.Interfaces.Commands
{
    public interface IQrCodeCommands
    {
        /// <summary>
        /// Send model, size and error level, then SetData, then PrintBuffer, which prints only the
        /// stored data.
        /// </summary>
        byte[] SetModel(int n);
        byte[] SetSize(int n);
        byte[] SetErroLevel(int n);
        byte[] SetData(string data);
        byte[] PrintBuffer();
    }
}
