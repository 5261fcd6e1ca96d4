namespace FenteDex.EFConfiguration
{
    /// <summary>
    /// Nomes das tabelas mapeadas por constantes.
    /// </summary>
    public static class TableName
    {
        /// <summary>
        /// These are const, so their values are copied into the code that uses them, and changing
        /// one requires rebuilding those callers.
        /// </summary>
        public const string Estoque = "est01_estoques";
        public const string SaldoEstoque = "est03_saldos";
        public const string LMCTermoAF = "lfs06_lmctermoaf";
    }

    /// <summary>
    /// Nomes das colunas das tabelas de <see cref="TableName"/>.
    /// </summary>
    public static class Field
    {
        public static class Estoque
        {
            public const string Id = "est01_id";
            public const string Codigo = "est01_codigo";
            public const string Combustivel = "est01_combustivel";
            public const string Desativado = "est01_desativado";
            public const string Descricao = "est01_descricao";
            /// <summary>
            /// Estoque and LMCTermoAF share the company column name ent01_empresaid.
            /// </summary>
            public const string EmpresaId = "ent01_empresaid";
            public const string Observacao = "est01_observacao";
            /// <summary>
            /// The entry and exit columns drop the Padrao part of the property names.
            /// </summary>
            public const string PadraoEntrada = "est01_entrada";
            public const string PadraoSaida = "est01_saida";
            public const string ProdutoId = "prd01_id";
        }

        public static class SaldoEstoque
        {
            public const string Data = "est03_data";
            /// <summary>
            /// EstoqueId uses the same column name as Estoque.Id, and ProdutoId the same as
            /// Estoque.ProdutoId.
            /// </summary>
            public const string EstoqueId = "est01_id";
            public const string ProdutoId = "prd01_id";
            public const string DashStamp = "est03_dashstamp";
            public const string Partida = "est03_partida";
            public const string PrecoVendaMedio = "est03_precovendamedio";
            public const string SaldoInicial = "est03_saldoinicial";
            public const string SaldoFinal = "est03_saldofinal";
            public const string TotalEntradas = "est03_totalentradas";
            public const string TotalSaidas = "est03_totalsaidas";
        }

        public static class LMCTermoAF
        {
            public const string Id = "lfs06_id";
            public const string EmpresaId = "ent01_empresaid";
            public const string ProdutoId = "prd01_id";
            /// <summary>
            /// UsuarioId uses seg02_id, the same user column name as the sessions table.
            /// </summary>
            public const string UsuarioId = "seg02_id";
            public const string DataHoraSistema = "lfs06_datahorasistema";
            public const string DataPrimeiroLancamento = "lfs06_dataprimeirolancamento";
            public const string DataUltimoLancamento = "lfs06_dataultimolancamento";
            public const string Distribuidoras = "lfs06_distribuidoras";
            public const string GalonagemMaxima = "lfs06_galonagemmaxima";
            public const string NumeroOrdem = "lfs06_numeroordem";
            public const string NumeroOrdemComplemento = "lfs06_numeroordemcomplemento";
            public const string NumeroFolhaInicial = "lfs06_numerofolhainicial";
            public const string NumeroFolhaFinal = "lfs06_numerofolhafinal";
            public const string Observacao = "lfs06_observacao";
        }
    }

    /// <summary>
    /// Tamanhos máximos das colunas texto de <see cref="TableName"/>.
    /// </summary>
    public static class Length
    {
        /// <summary>
        /// The DashStamp length sits outside the per-table classes and matches
        /// Field.SaldoEstoque.DashStamp by name.
        /// </summary>
        public const int DashStamp = 40;

        public static class Estoque
        {
            public const int Codigo = 10;
            public const int Descricao = 60;
        }

        public static class LMCTermoAF
        {
            public const int Distribuidoras = 500;
            public const int NumeroOrdemComplemento = 10;
            public const int Observacao = 500;
        }
    }
}
