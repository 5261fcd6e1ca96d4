namespace FenteDex.Helpers.EscPos.Interfaces.Commands
{
    /// <summary>
    /// Each method only builds a command. Nothing reaches the printer until the bytes are written.
    /// </summary>
    public interface IBarCodeCommands
    {
        byte[] SetWidht(BarCodeWidth width);
        byte[] SetHeight(int height);
        byte[] SetPosition(BarCodeHri position);
        byte[] SetData(BarCodeType type, string data);
        byte[] SetFont(BarCodeHriFont font);
    }
}
