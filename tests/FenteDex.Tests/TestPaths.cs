using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The tests set process-wide state (culture, certificate checks, Hangfire's filters): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenteDex.Tests
{
    static class TestPaths
    {
        /// <summary>The checkout's root, two folders above this source file.</summary>
        public static string Root => Path.GetFullPath(Path.Combine(Here(), "..", ".."));

        static string Here([CallerFilePath] string file = "") => Path.GetDirectoryName(file);
    }
}
