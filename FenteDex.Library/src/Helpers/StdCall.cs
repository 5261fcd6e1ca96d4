/*
 * Loads a native library once at construction and turns its exports into typed delegates.
 * Subclasses register each export with AddMethod, fetch it later by delegate type with GetMethod,
 * and run the call through ExecuteMethod, which holds one lock per instance. Close drops the
 * delegates and unloads the library.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace FenteDex.Library.Helpers
{
    /// <summary>
    /// Carrega uma biblioteca nativa e guarda suas funções exportadas como delegates, um por
    /// tipo de delegate. LoadLibrary no Windows, dlopen nos demais sistemas.
    /// </summary>
    public abstract class StdCall
    {
        private readonly Dictionary<Type, Delegate> _methods = new Dictionary<Type, Delegate>();
        private readonly object _locker = new object();
        private IntPtr _handle;

        /// <summary>
        /// Only Win32NT uses the kernel32 functions; every other platform goes through libdl.so.2.
        /// </summary>
        private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// Um caminho relativo é tomado a partir da pasta da aplicação.
        /// </summary>
        protected StdCall(string dllPath)
        {
            var path = Path.IsPathRooted(dllPath) ? dllPath : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllPath);
            // RTLD_NOW makes dlopen resolve all symbols at load time, so an unresolved dependency
            // fails here instead of at the first call.
            _handle = IsWindows ? LoadLibrary(path) : dlopen(path, RTLD_NOW);
            if (_handle == IntPtr.Zero)
                throw new DllNotFoundException($"Não foi possível carregar {path}" + (IsWindows ? string.Empty : ": " + Marshal.PtrToStringAnsi(dlerror())));
        }

        protected void AddMethod<TDelegate>(string exportName) where TDelegate : class
        {
            var ptr = IsWindows ? GetProcAddress(_handle, exportName) : dlsym(_handle, exportName);
            if (ptr == IntPtr.Zero)
                throw new EntryPointNotFoundException($"Função {exportName} não encontrada na biblioteca.");
            // If the same delegate type is registered twice, the last pointer wins.
            _methods[typeof(TDelegate)] = Marshal.GetDelegateForFunctionPointer(ptr, typeof(TDelegate));
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a type that was never added, and
        /// for any type once Close has cleared the dictionary.
        /// </summary>
        protected TDelegate GetMethod<TDelegate>() where TDelegate : class => _methods[typeof(TDelegate)] as TDelegate;

        /// <summary>
        /// Uma chamada à biblioteca por vez.
        /// </summary>
        protected T ExecuteMethod<T>(Func<T> method)
        {
            // The lock belongs to the instance, so two instances over the same library can still
            // call into it concurrently.
            lock (_locker)
                return method();
        }

        /// <summary>
        /// Descarrega a biblioteca.
        /// </summary>
        public void Close()
        {
            if (_handle == IntPtr.Zero)
                return;
            _methods.Clear();
            if (IsWindows)
                FreeLibrary(_handle);
            else
                dlclose(_handle);
            // Zeroing the handle makes a second Close return at once.
            _handle = IntPtr.Zero;
        }

        private const int RTLD_NOW = 2;

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr module, string procName);

        [DllImport("kernel32", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr module);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string fileName, int flags);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlsym(IntPtr handle, string symbol);

        [DllImport("libdl.so.2")]
        private static extern int dlclose(IntPtr handle);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlerror();
    }
}
