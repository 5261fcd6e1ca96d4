namespace FenteDex.Library.Enumerations
{
    public enum TipoCodigoEntidade
    {
        /// <summary>
        /// CPF is 0, so an unset value reads as CPF.
        /// </summary>
        CPF,
        CNPJ
    }
}
