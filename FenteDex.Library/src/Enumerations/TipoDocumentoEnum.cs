namespace FenteDex.Library.Enumerations
{
    public enum TipoDocumentoEnum
    {
        /// <summary>
        /// DFe is 0 and so the value of an unset field.
        /// </summary>
        DFe,
        CTe,
        CTeOs,
        MDFe
    }
}
