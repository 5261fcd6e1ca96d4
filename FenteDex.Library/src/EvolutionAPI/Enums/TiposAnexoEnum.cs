namespace FenteDex.Library.EvolutionAPI.Enums
{
    public enum TiposAnexoEnum
    {
        /// <summary>
        /// Sole member, so the default value is Documento.
        /// </summary>
        Documento
    }
}
