using System;

namespace FenteDex.Repository.Sistema
{
    /// <summary>
    /// Registro já existente na gravação de um mantenedor.
    /// </summary>
    public class DuplicatedRegisterException : Exception
    {
    }
}
