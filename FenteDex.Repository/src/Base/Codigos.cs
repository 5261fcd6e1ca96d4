namespace FenteDex.Repository.Base
{
    /// <summary>
    /// Origem da transação (sis06_origem): a tabela do documento que a transação movimenta.
    /// </summary>
    public static class TransacaoOrigem
    {
        public const string DFE01 = "DFE01";
        public const string DVS01 = "DVS01";
        public const string FIN03 = "FIN03";
        public const string FIN04 = "FIN04";
        public const string FIN05 = "FIN05";
        public const string FIN09 = "FIN09";
        public const string FIN25 = "FIN25";
        public const string LFS01 = "LFS01";
    }

    /// <summary>
    /// Tipo do lançamento do caixa conferido (abastecimento, pagamento, produto ...).
    /// </summary>
    public static class OrigemMovimento
    {
        public const string CMB = "CMB";
        public const string DFE = "DFE";
        public const string PRD = "PRD";
        public const string NAD = "NAD";
        public const string SDD = "SDD";
        public const string SGD = "SGD";
        public const string SUP = "SUP";
        public const string SGC = "SGC";
        public const string PAG = "PAG";
        public const string TCP = "TCP";
        public const string TIT = "TIT";
        public const string VCL = "VCL";
    }

    /// <summary>
    /// Tipo da entidade (tip01_id).
    /// </summary>
    public static class TipoEntidade
    {
        public const string EMP = "EMP";
        public const string FUN = "FUN";
    }

    /// <summary>
    /// Documento financeiro (aux10_id).
    /// </summary>
    public static class TipoDocumentoFinanceiro
    {
        public const string FAT = "FAT";
    }
}
