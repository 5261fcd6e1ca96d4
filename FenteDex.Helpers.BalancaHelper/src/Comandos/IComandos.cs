namespace FenteDex.Helpers.BalancaHelper.Comandos
{
    /// <summary>
    /// Interface para definição dos comandos suportados pela balança
    /// </summary>
    public interface IComandos
    {
        /// <summary>
        /// Código do comando para capturar o peso atual da balança
        /// </summary>
        byte CapturaPeso { get; }
    }
}
