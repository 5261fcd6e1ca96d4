namespace FenteDex.Helpers.EscPos.Interfaces.Commands
{
    public interface ILineSpacingCommands
    {
        byte[] DefaultSpace();
        byte[] SetLineSpace(int n);
    }
}
