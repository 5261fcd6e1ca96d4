namespace FenteDex.Library.Exceptions
{
    /// <summary>
    /// Códigos de erro que prefixam as mensagens padronizadas ("código-mensagem").
    /// </summary>
    public enum Error
    {
        SI_INVALID_ARGUMENT = 1,
        SI_NON_COMPLIANCE = 2,
        SI_INVALID_HASH_PARAMETER = 3,
        SI_ROOT_PATH_NOT_FOUND = 4,
        SI_SERVICE_NOT_FOUND = 5
    }
}
