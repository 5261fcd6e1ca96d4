using System;

namespace FenteDex.Library.Exceptions
{
    /// <summary>
    /// Falha de comunicação com um servidor.
    /// </summary>
    [Serializable]
    public class CommunicateSrvException : Exception
    {
        public CommunicateSrvException(string message) : base(message)
        {
        }
    }
}
