using System;

namespace FenteDex.Library.Exceptions
{
    /// <summary>
    /// A SEFAZ não devolveu resposta (tempo esgotado ou resposta vazia).
    /// </summary>
    [Serializable]
    public class SefazEmptyReturnMessage : DFeException
    {
        public SefazEmptyReturnMessage() : base("A SEFAZ não retornou resposta.") { }
    }
}
