namespace FenteDex.Helpers.EscPos.Interfaces.Commands
{
    /// <summary>
    /// GS w n: largura do módulo em pontos. Os dois nomes são usados pelos chamadores.
    /// </summary>
    public enum BarCodeWidth
    {
        w304pt = 2,
        THICK = 3
    }

    /// <summary>
    /// GS H n: posição do texto legível (HRI).
    /// </summary>
    public enum BarCodeHri
    {
        NotPrinted = 0,
        TOP = 1
    }

    /// <summary>
    /// GS k m (função B): tipo do código de barras.
    /// </summary>
    public enum BarCodeType
    {
        CODE128 = 73,
        Code128 = CODE128
    }

    /// <summary>
    /// GS f n: fonte do texto legível (HRI).
    /// </summary>
    public enum BarCodeHriFont
    {
        FONTB = 1,
        Font_B_9x17 = FONTB
    }
}
