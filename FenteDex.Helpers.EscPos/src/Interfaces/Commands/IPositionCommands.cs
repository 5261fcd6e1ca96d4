namespace FenteDex.Helpers.EscPos.Interfaces.Commands
{
    public interface IPositionCommands
    {
        byte[] ConfigurePage(int xL, int xH, int yL, int yH, int dxL, int dxH, int dyL, int dyH);
        byte[] PrintDirection(int n = 0);
        byte[] SetPageMode();
        byte[] SetStandardMode();
    }
}
