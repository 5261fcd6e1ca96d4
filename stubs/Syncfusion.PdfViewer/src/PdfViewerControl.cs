// Stand-in for Syncfusion.Windows.Forms.PdfViewer.PdfViewerControl (paid, not served), not the real thing.
// It shows nothing: Print hands the loaded PDF to the printer named in PrintDocument.PrinterSettings,
// either a file path (a file printer) or a CUPS queue through `lp` (CUPS prints PDF as it is).
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;

namespace Syncfusion.Windows.Forms.PdfViewer
{
    public class PdfViewerControl : Component
    {
        private byte[] document;

        public PdfPrintDocument PrintDocument { get; } = new PdfPrintDocument();

        public void Load(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                document = memory.ToArray();
            }
        }

        public void Print(bool showPrintDialog)
        {
            if (document == null)
                throw new InvalidOperationException("Nenhum documento carregado.");

            var printerName = PrintDocument.PrinterSettings.PrinterName;
            if (Path.IsPathRooted(printerName))
            {
                File.WriteAllBytes(printerName, document);
                return;
            }

            var startInfo = new ProcessStartInfo("lp", string.IsNullOrEmpty(printerName) ? "-" : $"-d \"{printerName}\" -")
            {
                UseShellExecute = false,
                RedirectStandardInput = true
            };
            using (var lp = Process.Start(startInfo))
            {
                lp.StandardInput.BaseStream.Write(document, 0, document.Length);
                lp.StandardInput.Close();
                lp.WaitForExit();
                if (lp.ExitCode != 0)
                    throw new InvalidOperationException($"Falha ao imprimir em '{printerName}' (lp: {lp.ExitCode}).");
            }
        }
    }

    public class PdfPrintDocument
    {
        public PdfPrinterSettings PrinterSettings { get; } = new PdfPrinterSettings();
    }

    public class PdfPrinterSettings
    {
        public string PrinterName { get; set; }
    }
}
