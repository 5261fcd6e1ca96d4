using System.IO;
using System.Runtime.CompilerServices;

namespace FenteDex.Tests
{
    static class TestPaths
    {
        /// <summary>The checkout's root, two folders above this source file.</summary>
        public static string Root => Path.GetFullPath(Path.Combine(Here(), "..", ".."));

        static string Here([CallerFilePath] string file = "") => Path.GetDirectoryName(file);
    }
}
