namespace FenteDex.Library.BaseObjects
{
    /// <summary>
    /// Classe base para combos.
    /// </summary>
    /// <typeparam name="T">Tipo do Id.</typeparam>
    public class SimpleCombo<T>
    {
        /// <summary>
        /// Id do registro.
        /// </summary>
        public T Id { get; set; }

        /// <summary>
        /// Código do registro.
        /// </summary>
        public string Codigo { get; set; }

        /// <summary>
        /// Descrição do registro.
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// Nome do registro.
        /// </summary>
        public string Nome { get; set; }
    }
}
