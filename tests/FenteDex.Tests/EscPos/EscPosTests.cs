using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using FenteDex.Helpers.EscPos.Enums;
using FenteDex.Helpers.EscPos.Epson;
using FenteDex.Helpers.EscPos.Interfaces;
using FenteDex.Helpers.EscPos.Interfaces.Commands;
using FenteDex.Helpers.EscPos.Printers;
using FenteDex.Helpers.EscPos.Utilities;
using Xunit;

namespace FenteDex.Tests
{
    public class EscPosTests
    {
        [Fact]
        public void Cupom_ImpressoNaFilePrinter_GravaOsBytesEscPos()
        {
            ICommands cmd = new EpsonCommands();
            // Combine joins the arrays in the order given.
            var cupom = ByteSplicer.Combine(
                cmd.Initialize(),
                cmd.CharacterCommands.SetAlignment(Alignment.CENTER),
                cmd.CharacterCommands.BoldOn(),
                Encoding.ASCII.GetBytes("POSTO\n"),
                cmd.CharacterCommands.BoldOff(),
                cmd.CharacterCommands.SetAlignment(Alignment.Left),
                cmd.CharacterCommands.PrintMode(PrintModeType.BOLD_DOUBLE_TALL),
                Encoding.ASCII.GetBytes("TOTAL 9,90"),
                cmd.PrintCommands.LineFeed(),
                cmd.QrCodeCommands.SetModel(50),
                cmd.QrCodeCommands.SetSize(6),
                cmd.QrCodeCommands.SetErroLevel(48),
                cmd.QrCodeCommands.SetData("PIX"),
                cmd.QrCodeCommands.PrintBuffer(),
                cmd.PrintCommands.PartialCutAfterFeed(2));

            var arquivo = Path.GetTempFileName();
            try
            {
                using (var printer = new FilePrinter(arquivo))
                    printer.Write(cupom);

                // ESC ! 24 is 8 (bold) + 16 (double height). In each GS ( k, the two bytes after
                // 0x6B count what follows them: 3 + "PIX" = 6.
                Assert.Equal(new byte[]
                {
                    0x1B, 0x40,
                    0x1B, 0x61, 1,
                    0x1B, 0x45, 1, (byte)'P', (byte)'O', (byte)'S', (byte)'T', (byte)'O', 0x0A, 0x1B, 0x45, 0,
                    0x1B, 0x61, 0,
                    0x1B, 0x21, 24,
                    (byte)'T', (byte)'O', (byte)'T', (byte)'A', (byte)'L', (byte)' ', (byte)'9', (byte)',', (byte)'9', (byte)'0', 0x0A,
                    0x1D, 0x28, 0x6B, 4, 0, 0x31, 0x41, 50, 0,
                    0x1D, 0x28, 0x6B, 3, 0, 0x31, 0x43, 6,
                    0x1D, 0x28, 0x6B, 3, 0, 0x31, 0x45, 48,
                    0x1D, 0x28, 0x6B, 6, 0, 0x31, 0x50, 0x30, (byte)'P', (byte)'I', (byte)'X',
                    0x1D, 0x28, 0x6B, 3, 0, 0x31, 0x51, 0x30,
                    0x1D, 0x56, 0x42, 2,
                }, File.ReadAllBytes(arquivo));
            }
            finally { File.Delete(arquivo); }
        }

        [Fact]
        public void SerialPrinter_EntregaOsBytesNaPortaSerial()
        {
            // socat creates a pty linked at this path and writes everything received on it into
            // the .bin file.
            var porta = Path.Combine(Path.GetTempPath(), "impressora-" + Guid.NewGuid().ToString("N"));
            var saida = porta + ".bin";
            var cmd = new EpsonCommands();
            var bytes = ByteSplicer.Combine(cmd.Initialize(), Encoding.ASCII.GetBytes("OK\n"), cmd.PrintCommands.PartialCutAfterFeed(2));
            using (var socat = Process.Start(new ProcessStartInfo("socat", $"-u pty,link={porta},raw,echo=0 CREATE:{saida}") { UseShellExecute = false }))
            {
                try
                {
                    // This waits up to 5 s (100 x 50 ms) for socat to create the link before the
                    // port is opened.
                    for (int i = 0; i < 100 && !File.Exists(porta); i++) Thread.Sleep(50);
                    using (var printer = new SerialPrinter(porta, 115200))
                        printer.Write(bytes);
                    // Bytes reach the file after Write returns, so the test waits until the full
                    // length has arrived.
                    for (int i = 0; i < 100 && new FileInfo(saida).Length < bytes.Length; i++) Thread.Sleep(50);
                    Assert.Equal(bytes, File.ReadAllBytes(saida));
                }
                finally { if (!socat.HasExited) socat.Kill(); File.Delete(saida); }
            }
        }

        [Fact]
        public void QrCode_DadosAcimaDe255Bytes_TamanhoEmDoisBytes()
        {
            var dados = new QrCodeCommands().SetData(new string('A', 300));

            // 300 data bytes + 3 = 303 = 0x012F, giving pL 47 and pH 1. The 8-byte header + 300 =
            // 308.
            Assert.Equal(new byte[] { 0x1D, 0x28, 0x6B, 47, 1, 0x31, 0x50, 0x30 }, dados.Take(8));
            Assert.Equal(308, dados.Length);
        }

        [Fact]
        public void Code128_ChaveNumericaCompactaEmPares_TextoVaiNoConjuntoB()
        {
            var chave = new BarCodeCommands().SetData(BarCodeType.Code128, "35240112345678000190650010000001231000001234");
            // 44 digits pack into 22 pairs, plus the two bytes of {C, for a length of 24. The
            // 4-byte header + 24 = 28.
            Assert.Equal(new byte[] { 0x1D, 0x6B, 73, 24, 0x7B, 0x43, 35, 24, 1, 12 }, chave.Take(10));
            Assert.Equal(28, chave.Length);

            var ticket = new BarCodeCommands().SetData(BarCodeType.CODE128, "PRE1234");
            // Non-numeric text goes in code set B, one byte per character: {B + 7 = 9.
            Assert.Equal(new byte[] { 0x1D, 0x6B, 73, 9, 0x7B, 0x42 }.Concat(Encoding.ASCII.GetBytes("PRE1234")), ticket);
        }

        [Fact]
        public void Logo_RasterGSv0_PixelTransparenteSaiBranco()
        {
            using (var logo = new Bitmap(10, 2))
            {
                logo.SetPixel(0, 0, Color.Black);
                logo.SetPixel(9, 1, Color.Black);

                // 10 pixels need 2 bytes per row, across 2 rows. Pixel (0,0) is 0x80 in row one.
                // Pixel (9,1) is bit 0x40 of row two's second byte. The untouched transparent
                // pixels come out 0.
                Assert.Equal(new byte[] { 0x1D, 0x76, 0x30, 0, 2, 0, 2, 0, 0x80, 0x00, 0x00, 0x40 },
                    new ImageCommands().BufferImage2(logo, true));
            }
        }
    }
}
