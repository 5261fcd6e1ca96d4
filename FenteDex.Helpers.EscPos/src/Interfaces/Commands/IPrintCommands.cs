namespace FenteDex.Helpers.EscPos.Interfaces.Commands
{
    public interface IPrintCommands
    {
        byte[] CarrigeReturn();
        byte[] LineFeed();
        byte[] OpenCashdrawer(int n);
        byte[] PartialCutAfterFeed(int n);
        /// <summary>
        /// PrintDataPM stays in page mode. PrintDataPMandExit also returns to standard mode.
        /// </summary>
        byte[] PrintDataPM();
        byte[] PrintDataPMandExit();
        byte[] PrintFeed(int n);
        byte[] PrintFeedLines(int n);
        byte[] PrintFeedLinesReverse(int n);
        byte[] PrintFeedReverse(int n);
    }
}
