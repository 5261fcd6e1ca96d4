namespace FenteDex.Library.Enumerators
{
    /// <summary>
    /// Alinhamento do texto nas linhas de largura fixa.
    /// </summary>
    public enum AlignmentEnum
    {
        Left,
        Center,
        Right
    }
}
