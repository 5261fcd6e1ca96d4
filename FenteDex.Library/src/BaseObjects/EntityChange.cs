namespace FenteDex.Library.BaseObjects
{
    /// <summary>
    /// Estrutura de informação da mudança do valor do campo, são gravadas no Auditor.
    /// </summary>
    public class EntityChange
    {
        /// <summary>
        /// Nome do Field.
        /// </summary>
        public string Field { get; set; }

        /// <summary>
        /// Valores da chave primária da Tabela.
        /// </summary>
        public object[] KeyValues { get; set; }

        /// <summary>
        /// Valor atual.
        /// </summary>
        public object NewValue { get; set; }

        /// <summary>
        /// Valor anterior.
        /// </summary>
        public object OldValue { get; set; }

        /// <summary>
        /// Nome da tabela.
        /// </summary>
        public string Table { get; set; }
    }
}
