using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using FenteDex.Helpers.BalancaHelper;
using FenteDex.Helpers.BalancaHelper.Comandos;
using Xunit;

namespace FenteDex.Tests
{
    public class BalancaTests
    {
        /// <summary>
        /// Reads the weight once through a pty whose other end runs the given scale (socat EXEC).
        /// </summary>
        static async Task<string> LerPeso(string porta, string balancaExec)
        {
            // socat creates a pty at porta and joins it to the scale program's stdin and stdout.
            using (var socat = Process.Start(new ProcessStartInfo("socat",
                $"pty,link={porta},raw,echo=0 \"EXEC:{balancaExec}\"") { UseShellExecute = false }))
            {
                try
                {
                    // Waits up to 100 × 50 ms = 5 s for socat to create the link.
                    for (int i = 0; i < 100 && !File.Exists(porta); i++) Thread.Sleep(50);
                    using (var balanca = new ComunicacaoSerial<Toledo>(porta, 2400, Parity.None, 8, StopBits.One))
                    {
                        // Running the blocking GetPeso on its own task lets WhenAny cap the wait
                        // at 5 s. Assert.Same fails on timeout.
                        var peso = Task.Run(() => balanca.GetPeso());
                        Assert.Same(peso, await Task.WhenAny(peso, Task.Delay(5000)));
                        return await peso;
                    }
                }
                finally { if (!socat.HasExited) socat.Kill(); }
            }
        }

        [Fact]
        public async Task GetPeso_LeOPesoDaBalancaToledo()
        {
            var porta = Path.Combine(Path.GetTempPath(), "balanca-" + Guid.NewGuid().ToString("N"));
            var script = Path.Combine(TestPaths.Root, "stubs", "BalancaToledo", "toledo.py");
            Assert.Equal("01.250", await LerPeso(porta, $"python3 {script} 01.250"));
        }

        [Fact]
        public async Task GetPeso_QuadroQueChegaEmDuasPartes_LeOPesoInteiro()
        {
            var porta = Path.Combine(Path.GetTempPath(), "balanca-" + Guid.NewGuid().ToString("N"));
            // A balança manda o STX e parte do peso, e o resto do quadro um pouco depois.
            var script = porta + ".py";
            // The stub waits for byte 0x05, then sends STX and "01.", pauses 0.3 s, and sends
            // "250" and ETX. It then stays up 2 s so the pty does not close early.
            File.WriteAllText(script, "import os, time\nwhile os.read(0, 1) != b'\\x05': pass\n" +
                "os.write(1, b'\\x0201.'); time.sleep(0.3); os.write(1, b'250\\x03')\ntime.sleep(2)\n");
            try { Assert.Equal("01.250", await LerPeso(porta, $"python3 {script}")); }
            finally { File.Delete(script); }
        }
    }
}
