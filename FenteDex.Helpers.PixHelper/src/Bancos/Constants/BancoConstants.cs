/*
 * Holds one compile-time string constant, read through the class name.
 */
namespace FenteDex.Helpers.PixHelper.Bancos.Constants {
    public class BancoConstants {
        /// <summary>
        /// Callers in other assemblies get this value baked in when built.
        /// </summary>
        public const string senhaPadrao = "SENHA_PADRAO_PLACEHOLDER";
    }
}
