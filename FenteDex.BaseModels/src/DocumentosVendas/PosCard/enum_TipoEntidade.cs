namespace FenteDex.BaseModels.DocumentosVendas.PosCard
{
    /// <summary>
    /// Cliente is 0, so an unset value is read as a plain customer.
    /// </summary>
    public enum enum_TipoEntidade
    {
        Cliente = 00,
        ClienteEspecial = 01,
        ClienteRequisicao = 02,
        ClienteNominal = 03,
        ClienteNominalWebService = 04,
        /// <summary>
        /// Origins the terminal's client lists (PosCardRepository) ask for besides the ones above.
        /// </summary>
        All = 05,
        Colaborador = 06,
        Fornecedor = 07
    }
}
