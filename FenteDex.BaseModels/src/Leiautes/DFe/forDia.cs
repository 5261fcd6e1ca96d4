namespace FenteDex.BaseModels.Leiautes.DFe
{
    using System;

    /// <summary>
    /// Has no members, so nothing of the element's content is kept when it is read.
    /// </summary>
    [Serializable]
    public class forDia
    {
    }

    [Serializable]
    public class deduc
    {
    }
}
