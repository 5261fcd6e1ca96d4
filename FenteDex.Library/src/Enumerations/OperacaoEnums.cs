namespace FenteDex.Library.Enumerations
{
    /// <summary>
    /// Tipo de operação do CFOP (aux03_tipooperacao), pelo caractere gravado.
    /// </summary>
    public enum TipoOperacaoEnum
    {
        Entrada = 'E',
        Saida = 'S',
        Devolucao = 'D',
        Transferencia = 'T'
    }

    /// <summary>
    /// Origem da operação do CFOP (aux03_origemoperacao), pelo caractere gravado.
    /// </summary>
    public enum OrigemOperacaoEnum
    {
        Estadual = 'E',
        Interestadual = 'I',
        Exterior = 'X'
    }

    /// <summary>
    /// Tipo de produto do grupo (tip04_id).
    /// </summary>
    public enum TipoProduto
    {
        None = 0,
        Combustivel = 1,
        Produto = 2,
        Insumo = 3,
        Industrializacao = 4
    }

    /// <summary>
    /// Alteração em massa de produtos entre empresas.
    /// </summary>
    public enum ProdutoAlteracaoEmMassaTipo
    {
        Completo = 1,
        SomentePrecos = 2,
        SemValores = 3
    }

    /// <summary>
    /// Tipo do valor personalizado (prd13_tipovalor).
    /// </summary>
    public enum TipoValorPersonalizado : byte
    {
        /// <summary>Taxa A/D</summary>
        APagar = 1,
        /// <summary>Valor Unit.</summary>
        ValorColuna = 2,
        /// <summary>Valor A/D</summary>
        ValorAPagar = 3
    }
}
