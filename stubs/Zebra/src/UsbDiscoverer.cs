// Stand-in for the Zebra SDK's driver printer discovery (Zebra.Sdk.Printer.Discovery), not the real thing.
// Lists the printers installed on this machine.
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;

namespace Zebra.Sdk.Printer.Discovery
{
    public class DiscoveredPrinterDriver
    {
        public DiscoveredPrinterDriver(string printerName)
        {
            PrinterName = printerName;
        }

        public string PrinterName { get; }
    }

    public static class UsbDiscoverer
    {
        public static List<DiscoveredPrinterDriver> GetZebraDriverPrinters()
        {
            return PrinterSettings.InstalledPrinters.Cast<string>().Select(x => new DiscoveredPrinterDriver(x)).ToList();
        }
    }
}
