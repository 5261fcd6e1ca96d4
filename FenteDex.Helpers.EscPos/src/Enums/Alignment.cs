namespace FenteDex.Helpers.EscPos.Enums
{
    /// <summary>
    /// ESC a n. Os chamadores usam as duas grafias.
    /// </summary>
    public enum Alignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
        LEFT = Left,
        CENTER = Center,
        RIGHT = Right
    }
}
