namespace FenteDex.Helpers.EscPos.Enums
{
    /// <summary>
    /// Valores de ESC ! n, passados a PrintMode(int): bit 3 negrito, bit 4 altura dupla.
    /// </summary>
    public static class PrintModeType
    {
        public const int NORMAL = 0;
        public const int BOLD = 8;
        public const int BOLD_DOUBLE_TALL = 24;
    }
}
