using FenteDex.Helpers.EscPos.Enums;

namespace FenteDex.Helpers.EscPos.Interfaces.Commands
{
    public interface ICharacterCommands
    {
        byte[] BoldOff();
        byte[] BoldOn();
        byte[] CancelPrint();
        byte[] CharSet(int n);
        byte[] DoubleStrikeOff();
        byte[] DoubleStrikeOn();
        /// <summary>
        /// Takes a PrintModeType value. ESC ! sets every mode bit at once, so any bit not included
        /// is cleared.
        /// </summary>
        byte[] PrintMode(int n);
        byte[] ReverseWBOff();
        byte[] ReverseWBOn();
        byte[] Rotate90Off();
        byte[] Rotate90On();
        byte[] SelectFont(int n);
        byte[] SetCharCode(int n);
        byte[] SetColor(int n);
        /// <summary>
        /// Either spelling of Alignment gives the same value.
        /// </summary>
        byte[] SetAlignment(Alignment n);
        byte[] Size(int n);
        byte[] Spacing(int n);
        byte[] UnderLineOff();
        byte[] UnderLineOn();
        byte[] UpSideDownOff();
        byte[] UpSideDownOn();
        byte[] SmoothOn();
        byte[] SmoothOff();
    }
}
