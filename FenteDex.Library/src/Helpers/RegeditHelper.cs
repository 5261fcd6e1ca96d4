using Microsoft.Win32;

namespace FenteDex.Library.Helpers
{
    /// <summary>
    /// Chaves e valores em HKEY_LOCAL_MACHINE.
    /// </summary>
    public static class RegeditHelper
    {
        /// <summary>
        /// Cria (ou abre) a subchave <paramref name="key"/> em <paramref name="path"/>.
        /// </summary>
        public static bool CreateKeys(string path, string key)
        {
            using (var reg = Registry.LocalMachine.CreateSubKey(path + "\\" + key))
                return reg != null;
        }

        /// <summary>
        /// Valor do registro; null quando a chave ou o valor não existem.
        /// </summary>
        public static object GetValue(string path, string name)
        {
            using (var reg = Registry.LocalMachine.OpenSubKey(path))
                return reg?.GetValue(name);
        }

        public static void SetValue(string path, string name, string value, RegistryValueKind kind)
        {
            using (var reg = Registry.LocalMachine.CreateSubKey(path))
                reg.SetValue(name, kind == RegistryValueKind.DWord ? (object)int.Parse(value) : value, kind);
        }
    }
}
